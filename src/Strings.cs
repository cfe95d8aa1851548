using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The string table: each ID in Korean, English and Japanese. IDs are unique across all sheets.
/// BData.LoadData reads every sheet; the asset is Resources/Strings.json.
/// </summary>
public class Strings : ScriptableObject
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
		public string ID;
		public string Kor;
		public string Eng;
		public string Jpn;
	}
}
