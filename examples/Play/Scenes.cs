using System;
using CALMENO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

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
		SceneManager.Register("Effects", BuildEffects);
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
		// Popups of more than one scene: the language popup's OK button shows once a language is
		// chosen; each tutorial page holds two of its texts (the boss's page, taking items in their
		// lane, the items' texts too), and its button hides for the resume countdown.
		Prefab.Setup<PopupLang>(p => In(p.goButton, p.textButton));
		Prefab.Setup<PopupTutorial>(p =>
		{
			for (int i = 0; i < p.textDesc.Length; i++)
				In(p.goPage[i / 2], p.textDesc[i]);
			In(p.goPage[3], p.textItemDesc);
			In(p.goBtn, p.textButton);
		});
		Make<PageStart>(setup: page =>
		{
			page.rt = page.gameObject.AddComponent<RhythmTool>();
			page.listAC = new[] { acMain, acMusic[0], acMusic[1], acMusic[2] };
		});
	}

	static void BuildMain()
	{
		// The summon's "+N more" badge and each daily mission's "Done" and "Claim" sit in panels of
		// their own; the enchant's repair texts show when it fails.
		Prefab.Setup<PopupPetSummon>(p => InPanel(p.textMore));
		Prefab.Setup<PopupItemEnchant>(p => In(p.goFail, p.textItemFailed, p.textRepairPrice, p.textBtnAds, p.textBtnCash, p.textBtnCancel));
		Prefab.Setup<PopupDaily>(p =>
		{
			for (int i = 0; i < 3; i++)
			{
				In(p.goQuestComplete[i], p.textQuestComp[i]);
				In(p.goQuestGetReward[i], p.textQuestGet[i]);
			}
		});

		// A quest's "Claim" and "Done", a trait's count and the item detail sit in the panels that the
		// game shows and hides.
		PageMain main = Make<PageMain>(setup: page =>
		{
			page.rhythmTool = page.gameObject.AddComponent<RhythmTool>();
			page.acMain = acMain;
			page.listQuest = new QuestElt[(int)Quest.eMax];
			for (int i = 0; i < page.listQuest.Length; i++)
			{
				QuestElt quest = page.listQuest[i] = Make<QuestElt>("Quest" + i, page.transform, q => q.eType = (Quest)i);
				In(quest.goGet, quest.textGet);
				In(quest.goComplete, quest.textComplete);
			}
			page.listTrait = new TraitElt[(int)Trait.eMax];
			for (int i = 0; i < page.listTrait.Length; i++)
			{
				TraitElt trait = page.listTrait[i] = Make<TraitElt>("Trait" + i, page.transform, t => t.eID = (Trait)i);
				In(trait.goNum, trait.textNum);
			}
			page.listItem = new ShopItemElt[20];
			for (int i = 0; i < page.listItem.Length; i++)
				page.listItem[i] = Make<ShopItemElt>("Item" + i, page.transform);
			// A row of the web leaderboard.
			Make<RankElt>("Rank", page.transform);
		});
		In(main.goDetail, main.textDetailName, main.textDetailLevel, main.textDetailGrade, main.textDetailMain, main.textDetailStat, main.textDetailNum, main.textDetailPrice);
	}

	/// <summary>Puts a prefab's texts in the panel that the game shows and hides.</summary>
	static void In(GameObject panel, params Text[] texts)
	{
		foreach (Text text in texts)
			text.transform.SetParent(panel.transform, false);
	}
}
