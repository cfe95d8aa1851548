using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage table, keyed by difficulty * 100 + stage number. Music indexes the battle's songs.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataStage.json.
/// </summary>
public class DataStage : ScriptableObject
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
		public string TopBG;
		public string Floor;
		public int Music;
		public float Pitch;
		public int DropMin;
		public int DropMax;
		public int NoteSpd;
		public int NoteDist;
		public float Retain;
		public int Projectile;
	}
}
