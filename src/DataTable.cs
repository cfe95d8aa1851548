using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A design table asset: sheets, each a list of rows of T. BData.LoadData reads them; the asset
/// of a table is Resources/&lt;its class name&gt;.json.
/// </summary>
public class DataTable<T> : ScriptableObject
{
	public List<Sheet> sheets = new List<Sheet>();

	[System.Serializable]
	public class Sheet
	{
		public string name;
		public List<T> list = new List<T>();
	}
}
