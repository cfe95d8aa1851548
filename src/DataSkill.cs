/// <summary>
/// The monster skill table. Type names a PatternType member; Pattern is "None" or comma-separated projectile lanes (1 left, 2 centre, 3 right).
/// BData.LoadData reads sheets[0]; the asset is Resources/DataSkill.json.
/// </summary>
public class DataSkill : DataTable<DataSkill.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Type;
		public int Cooldown;
		public string Pattern;
	}
}
