/// <summary>
/// The wave table, in the order of Dist. Object names a LineObj member; ID is a monster ID, a Special ID or a lane, by Object.
/// BData.LoadData reads sheets[0]; the asset is Resources/DataWave.json.
/// </summary>
public class DataWave : DataTable<DataWave.Param>
{
	[System.Serializable]
	public class Param
	{
		public float Dist;
		public string Object;
		public bool Boss;
		public int ID;
		public bool Random;
		public bool Infinite;
	}
}
