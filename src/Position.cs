/// <summary>
/// Inside namespace CALMENO an unqualified Position means CALMENO.Position, not this one.
/// </summary>
public enum Position
{
	Middle,
	Bottom,
	Bottom02
}
