using System;
using CALMENO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's scenes as the host builds them: each object holds the component of its scene, its
/// fields filled as blank prefabs are (Prefab.Fill), and the host sets only what a scene decides
/// and the filling cannot know.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		SceneManager.Register("Start", BuildStart);
		SceneManager.Register("Main", BuildMain);
		SceneManager.Register("Battle", BuildBattle);
		SceneManager.Register("Visualizer", BuildVisualizer);
	}

	/// <summary>The main screen's and the battle's songs, made once, as the boot scene preloads them.</summary>
	static readonly AudioClip acMain = Song("Main", 30f);
	static readonly AudioClip[] acMusic = { Song("Battle1", 90f), Song("Battle2", 90f), Song("Battle3", 90f) };

	/// <summary>A blank song: a click on every beat at the tempo given.</summary>
	public static AudioClip Song(string name, float seconds, float bpm = 120f)
	{
		const int frequency = 11025;
		AudioClip clip = AudioClip.Create(name, (int)(seconds * frequency), 1, frequency, false);
		float[] data = new float[clip.samples];
		for (int beat = 0; beat * 60f / bpm < seconds; beat++)
			for (int i = 0; i < 400; i++)
			{
				int n = (int)(beat * 60f / bpm * frequency) + i;
				if (n < data.Length)
					data[n] = (float)Math.Sin(i * 0.3) * (1f - i / 400f);
			}
		clip.SetData(data, 0);
		return clip;
	}

	/// <summary>A scene object holding T; setup sets what the scene decides before the fields are filled.</summary>
	public static T Make<T>(string name = null, Transform parent = null, Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject(name ?? typeof(T).Name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		Prefab.Fill(c);
		return c;
	}

	static void BuildStart()
	{
		Make<BData>();
		Make<RSMgr>();
		Make<SaveManager>();
		Make<GPGSMgr>();
		Make<Purchaser>();
		Make<dreamloLeaderBoard>();
		Make<PageStart>(setup: page =>
		{
			page.rt = page.gameObject.AddComponent<RhythmTool>();
			page.listAC = new[] { acMain, acMusic[0], acMusic[1], acMusic[2] };
		});
	}

	static void BuildMain()
	{
		// The summon's "+N more" badge and each daily mission's "Done" and "Claim" sit in panels of their own.
		Prefab.Setup<PopupPetSummon>(p => InPanel(p.textMore));
		Prefab.Setup<PopupDaily>(p =>
		{
			for (int i = 0; i < 3; i++)
			{
				p.textQuestComp[i].transform.SetParent(p.goQuestComplete[i].transform, false);
				p.textQuestGet[i].transform.SetParent(p.goQuestGetReward[i].transform, false);
			}
		});

		Make<PageMain>(setup: page =>
		{
			page.rhythmTool = page.gameObject.AddComponent<RhythmTool>();
			page.acMain = acMain;
			page.listQuest = new QuestElt[(int)Quest.eMax];
			for (int i = 0; i < page.listQuest.Length; i++)
				page.listQuest[i] = Make<QuestElt>("Quest" + i, page.transform, q => q.eType = (Quest)i);
			page.listTrait = new TraitElt[(int)Trait.eMax];
			for (int i = 0; i < page.listTrait.Length; i++)
				page.listTrait[i] = Make<TraitElt>("Trait" + i, page.transform, t => t.eID = (Trait)i);
			page.listItem = new ShopItemElt[20];
			for (int i = 0; i < page.listItem.Length; i++)
				page.listItem[i] = Make<ShopItemElt>("Item" + i, page.transform);
		});
	}
}
