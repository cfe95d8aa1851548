/// <summary>
/// The equipment table. Type names an Equip member; an item drops at levels DropMin to DropMax - 1.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataEquip.json.
/// </summary>
public class DataEquip : DataTable<DataEquip.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Type;
		public string Name;
		public string Sprite;
		public int DropMin;
		public int DropMax;
	}
}
