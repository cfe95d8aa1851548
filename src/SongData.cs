using UnityEngine;

/// <summary>
/// A song's data asset. BData lists them by name only.
/// </summary>
public class SongData : ScriptableObject
{
}
