/// <summary>
/// Inside namespace CC an unqualified Position means CC.Position, not this one.
/// </summary>
public enum Position
{
	Middle,
	Bottom,
	Bottom02
}
