/// <summary>
/// The quest table. Type names a Quest member; rows of one type are its steps in order.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataQuest.json.
/// </summary>
public class DataQuest : DataTable<DataQuest.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Type;
		public int Step;
		public string Name;
		public string Desc;
		public int Num;
		public int Gold;
		public int Cash;
	}
}
