using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The pet table. Special names a PetSkill member.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataPet.json.
/// </summary>
public class DataPet : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[System.Serializable]
	public class Sheet
	{
		public string name;
		public List<Param> list = new List<Param>();
	}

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
