/// <summary>
/// The trait table. Type, preLearn name Trait members and StatType a Stat member (eNone for none).
/// BData.LoadData reads sheets[0]; the asset is Resources/DataTrait.json.
/// </summary>
public class DataTrait : DataTable<DataTrait.Param>
{
	[System.Serializable]
	public class Param
	{
		public string Type;
		public string preLearn;
		public string Name;
		public string Desc;
		public int Cost;
		public float Grow;
		public int Max;
		public int Level;
		public string StatType;
	}
}
