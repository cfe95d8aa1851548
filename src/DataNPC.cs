/// <summary>
/// The rival table: each NPC's character, score to beat and cash reward.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataNPC.json.
/// </summary>
public class DataNPC : DataTable<DataNPC.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Name;
		public int CharID;
		public int Score;
		public int Reward;
	}
}
