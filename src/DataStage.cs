/// <summary>
/// The stage table, keyed by difficulty * 100 + stage number. Music indexes the battle's songs.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataStage.json.
/// </summary>
public class DataStage : DataTable<DataStage.Param>
{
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
