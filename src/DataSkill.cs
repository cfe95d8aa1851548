using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The monster skill table. Type names a PatternType member; Pattern is "None" or comma-separated projectile lanes (1 left, 2 centre, 3 right).
/// BData.LoadData reads sheets[0]; the asset is Resources/DataSkill.json.
/// </summary>
public class DataSkill : ScriptableObject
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
		public string Type;
		public int Cooldown;
		public string Pattern;
	}
}
