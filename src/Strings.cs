/// <summary>
/// The string table: each ID in Korean, English and Japanese. IDs are unique across all sheets.
/// BData.LoadData reads every sheet; the asset is Resources/Strings.json.
/// </summary>
public class Strings : DataTable<Strings.Param>
{
	[System.Serializable]
	public class Param
	{
		public string ID;
		public string Kor;
		public string Eng;
		public string Jpn;
	}
}
