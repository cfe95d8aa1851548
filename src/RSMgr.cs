using UnityEngine;

/// <summary>
/// The game's resource manager: art and sound by name through Resources.
/// </summary>
public class RSMgr : MonoBehaviour
{
	public static bool loaded = false;

	void Awake()
	{
		loaded = true;
	}

	public static Sprite GetSprite(string strName)
	{
		return Resources.Load<Sprite>(strName);
	}

	public static AudioClip GetAudio(string strName)
	{
		return Resources.Load<AudioClip>(strName);
	}

	public static Texture2D GetTexture(string strName)
	{
		return Resources.Load<Texture2D>(strName);
	}
}
