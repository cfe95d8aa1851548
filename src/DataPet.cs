/// <summary>
/// The pet table. Special names a PetSkill member.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataPet.json.
/// </summary>
public class DataPet : DataTable<DataPet.Param>
{
	[System.Serializable]
	public class Param
	{
		public int Index;
		public string Special;
		public int Grade;
		public string Name;
		public string Desc;
		public string Sprite;
		public int Power1;
		public int Grow1;
		public int Cash;
	}
}
