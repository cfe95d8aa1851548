using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rival table: each NPC's character, score to beat and cash reward.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataNPC.json.
/// </summary>
public class DataNPC : ScriptableObject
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
		public string Name;
		public int CharID;
		public int Score;
		public int Reward;
	}
}
