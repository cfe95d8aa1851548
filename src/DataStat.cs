/// <summary>
/// The item stat table. Type names a Stat member; W, A, R and T say which equipment kinds may roll it.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataStat.json.
/// </summary>
public class DataStat : DataTable<DataStat.Param>
{
	[System.Serializable]
	public class Param
	{
		public string Type;
		public bool W;
		public bool A;
		public bool R;
		public bool T;
		public bool Round;
		public int MinFactor1;
		public int MinFactor2;
		public int MaxFactor1;
		public int MaxFactor2;
	}
}
