// Stand-in for the Google Play services Java binding's Com.Google.Android.Gms.Common.Api.Status,
// which src/Com/.../Result.cs names (plain, enough to build).
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status { }
}
