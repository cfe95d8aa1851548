namespace CALMENO
{
	/// <summary>
	/// An item's grade from 0 to 3, shown as C, B, A and S.
	/// </summary>
	public enum ItemGrade
	{
		C,
		B,
		A,
		S
	}
}
