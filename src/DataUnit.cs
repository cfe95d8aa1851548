/// <summary>
/// The character table. LockType names a Lock member with its values Lock1 and Lock2.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataUnit.json.
/// </summary>
public class DataUnit : DataTable<DataUnit.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Name;
		public string Desc;
		public string Sprite;
		public int Price;
		public int Cash;
		public int Upg;
		public int UpgGrow;
		public int Grade;
		public int Batk;
		public int GrowHP;
		public int MaxHP;
		public float Sp1;
		public float Sp1Grow;
		public float Sp2;
		public float Sp2Grow;
		public float Turn;
		public float TurnGrow;
		public string LockType;
		public int Lock1;
		public int Lock2;
	}
}
