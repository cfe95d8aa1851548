/*
 * Interface whose implementers report their outcome as a Status through getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api
{

public interface Result
{
	Status getStatus();
}
}
