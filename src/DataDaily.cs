/// <summary>
/// The daily mission table, keyed by a Daily value. Type names the Daily member whose progress it counts.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataDaily.json.
/// </summary>
public class DataDaily : DataTable<DataDaily.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Desc;
		public string Type;
		public int NumMin;
		public int NumMax;
		public float RewardMin;
		public float RewardMax;
	}
}
