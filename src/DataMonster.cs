/// <summary>
/// The monster table: one row a monster, keyed by Index (a wave's ID plus difficulty * 100).
/// BData.LoadData reads sheets[0]; the asset is Resources/DataMonster.json.
/// </summary>
public class DataMonster : DataTable<DataMonster.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Sprite;
		public float HP;
		public int Power;
		public int Gold;
		public int Skill1;
		public int Skill2;
		public int Skill3;
		public int Skill4;
	}
}
