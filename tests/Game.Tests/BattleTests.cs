using System;
using System.Linq;
using CALMENO;
using UnityEngine;
using Xunit;

/// <summary>The battle (scene Battle as examples/Play builds it), its pause, tutorial and revive, and its results.</summary>
public class BattleTests
{
	static PageBattle Page { get { return PageBattle.obj; } }

	/// <summary>
	/// A first boot, Main (where setup, if given, changes the save), a battle of difficulty 0 without
	/// the boost, and the tutorial's pages (its countdown runs on).
	/// </summary>
	static GameRun ToBattle(System.Action setup = null)
	{
		GameRun run = new GameRun().ToMain();
		setup?.Invoke();
		return run.Run("call PageMain.ClickBattle", "call PopupMsg.ClickYes", "call PopupMsg.ClickNo", "frames 70",
			"call PopupTutorial.Next", "call PopupTutorial.Next", "call PopupTutorial.Next");
	}

	/// <summary>The note nearest its end.</summary>
	static NoteElt Front()
	{
		return Page.listNote.Where(n => n.gameObject.activeInHierarchy).OrderByDescending(n => n.fPos).FirstOrDefault();
	}

	static void Until(GameRun run, Func<bool> done, int max = 900)
	{
		for (int i = 0; i < max && !done(); i++)
			run.Run("frames 1");
		Assert.True(done());
	}

	/// <summary>Presses rhythm button n when the front note has come to fPos (a note's end is at 600).</summary>
	static void TapAt(GameRun run, int n, float fPos)
	{
		Until(run, () => Front() != null && Front().fPos >= fPos);
		run.Run("note " + n);
	}

	static int Count(Adjust a) { return Info.nAdjCount[(int)a]; }

	static void Quit(GameRun run)
	{
		Until(run, () => UIMgr.listPage.Count == 0);
		run.Run("key Escape", "call PopupPause.Quit");
		Assert.IsType<PopupGameResult>(UIPage.focused);
	}

	/// <summary>A boss as its wave brings it, killed.</summary>
	static void KillBoss(short sID)
	{
		Monster boss = Page.listMonster.First(m => !m.gameObject.activeSelf);
		boss.gameObject.SetActive(true);
		boss.SetCharacter(sID, true, 0);
		boss.SetDamage(boss.fHP);
	}

	[Fact]
	public void NotesComeOnTheBeatAndATapAtTheirEndIsPerfect()
	{
		GameRun run = ToBattle();
		Until(run, () => Front() != null);
		// 120 beats a minute: a note starts within a frame of a beat (it moves 150 a beat, 5 a frame), the next a beat (30 frames) on.
		Assert.InRange(Front().fPos, 0f, 5.01f);
		run.Run("frames 29");
		Assert.Single(Page.listNote, n => n.gameObject.activeSelf);
		run.Run("frames 1");
		Assert.Equal(2, Page.listNote.Count(n => n.gameObject.activeSelf));
		TapAt(run, 1, 597f);
		Assert.Equal(1, Count(Adjust.ePerfect));
		run.Run("frames 25");
		string screen = run.Screen();
		Assert.Contains("PageBattle/Combo/textCombo: 1", screen);
		Assert.Contains("PageBattle/textScore: 50", screen);
	}

	[Fact]
	public void EarlierTapsAreJudgedWorseLateOnesGreatAndUntappedNotesMiss()
	{
		GameRun run = ToBattle();
		TapAt(run, 1, 570f);
		Assert.Equal(1, Count(Adjust.eGreat));
		TapAt(run, 1, 530f);
		Assert.Equal(1, Count(Adjust.eGood));
		TapAt(run, 1, 460f);
		Assert.Equal(1, Count(Adjust.eBad));
		// Good and better add to the combo, Bad takes one off.
		Assert.Equal(1, Page.nCombo);
		// Too early for the window: nothing is judged, and the note goes on to miss, ending the combo.
		TapAt(run, 1, 440f);
		Assert.Equal(3, Info.nAdjCount.Sum(n => (int)n));
		Until(run, () => Count(Adjust.eMiss) == 1, 60);
		Assert.Equal(0, Page.nCombo);
		TapAt(run, 1, 615f);
		Assert.Equal(2, Count(Adjust.eGreat));
	}

	[Fact]
	public void AnAttackHurtsTheTargetAndItsKillPaysScoreAndGold()
	{
		GameRun run = ToBattle();
		for (int i = 0; i < 12 && Page.Target == null; i++)
			TapAt(run, 1, 597f);
		Unit target = Page.Target;
		Assert.Equal(1, target.sID);
		float hp = target.fHP;
		TapAt(run, 1, 597f);
		// Base attack 10, and a little for the combo.
		Assert.InRange(hp - target.fHP, 10f, 10.1f);
		int score = 0;
		for (int i = 0; i < 4 && target.gameObject.activeSelf; i++)
		{
			score = Page.nScore;
			TapAt(run, 1, 597f);
		}
		Assert.False(target.gameObject.activeSelf);
		// The kill: HP 30 x (power 1 + 1), the note 50; the slime's gold 3.
		Assert.Equal(score + 60 + 50, Page.nScore);
		Assert.Equal(3, Page.nGold);
	}

	[Fact]
	public void ABossDeathMovesToTheNextStageWhoseSongAndTempoFollow()
	{
		GameRun run = ToBattle();
		KillBoss(11);
		Assert.Equal("S02", Page.textStageNow.text);
		Assert.Equal(30, Page.nGold);
		KillBoss(12);
		Assert.Equal("S03", Page.textStageNow.text);
		// After the tutorial's countdown the stage shows a beat a step; at its fade-out its song (the second) starts at its tempo.
		Until(run, () => UIMgr.listPage.Count == 0);
		run.Run("frames 240");
		Assert.Equal("Battle2", Page.rhythmTool.audioSource.clip.name);
		Assert.True(Page.rhythmTool.audioSource.isPlaying);
		Assert.Equal(1.05f, Page.rhythmTool.audioSource.pitch, 3);
	}

	[Fact]
	public void TheMonksScoreGrowsWithTheHealthHeHasLostAndHisLevel()
	{
		GameRun run = ToBattle(() =>
		{
			Info.SetPlayerUnit(7, true, 5);
			Info.save.sEquipUnit = 7;
		});
		Page.player.fHP = Page.player.fMaxHP / 2;
		TapAt(run, 1, 597f);
		// A Perfect's 50, half health lost and his skill 20 + 2 a level: 50 x (1 + 0.5 x 30%).
		Assert.Equal(57, Page.nScore);
	}

	[Fact]
	public void ALineItemTakesEffectInThePlayersLaneOnly()
	{
		GameRun run = ToBattle();
		TapAt(run, 3, 597f);
		Assert.Equal(CALMENO.Position.eLeft, Page.player.ePos);
		Page.OnPetSkill(PetSkill.eGoldWave);
		// A coin in each lane; each comes a step a note and reaches the player after six.
		for (int i = 0; i < 7; i++)
			TapAt(run, 2, 597f);
		Assert.Equal(25, Page.nGold);
	}

	[Fact]
	public void PauseResumesAfterACountdownOrQuitsToTheResult()
	{
		GameRun run = new GameRun().ToMain().Run("call PageMain.ClickBattle", "call PopupMsg.ClickYes", "call PopupMsg.ClickNo", "frames 70");
		Assert.Contains("popups: PopupTutorial", run.Screen());
		run.Run("call PopupTutorial.Next", "call PopupTutorial.Next");
		string screen = run.Screen();
		Assert.Contains("PopupTutorial/goBtn/textButton: OK", screen);
		Assert.Contains("PopupTutorial/goPage2/textDesc5: Do not attack on counter notes.", screen);
		Assert.DoesNotContain("goPage0/", screen);
		run.Run("call PopupTutorial.Next", "frames 200");
		Assert.Contains("PopupTutorial/textCount: 0", screen = run.Screen());
		Assert.DoesNotContain("PopupTutorial/go", screen);
		run.Run("frames 15");
		AudioSource music = Page.rhythmTool.audioSource;
		Assert.Empty(UIMgr.listPage);
		Assert.True(music.isPlaying);

		run.Run("key Escape");
		Assert.IsType<PopupPause>(UIPage.focused);
		float time = music.time;
		run.Run("call PopupPause.Resume", "frames 200");
		Assert.Equal(time, music.time);
		run.Run("frames 15");
		Assert.Empty(UIMgr.listPage);
		Assert.True(music.time > time);

		run.Run("key Escape", "call PopupPause.Quit");
		Assert.IsType<PopupGameResult>(UIPage.focused);
	}

	[Fact]
	public void TheSongHoldsUnderTheTutorialAndEachBattleHasTheSameBadPenalty()
	{
		GameRun run = new GameRun().ToMain();
		Info.AddTrait(Trait.eRAtk, false);
		Info.AddTrait(Trait.eBadPenalty, false);
		string[] bad = new string[2];
		for (int i = 0; i < 2; i++)
		{
			// The song holds at its start while the tutorial's pages are open, and plays after the last.
			run.Run("call PageMain.ClickBattle", "call PopupMsg.ClickYes", "call PopupMsg.ClickNo", "frames 600");
			Assert.Equal(0f, Page.rhythmTool.audioSource.time);
			run.Run("call PopupTutorial.Next", "call PopupTutorial.Next", "call PopupTutorial.Next");
			Until(run, () => Page.rhythmTool.audioSource.isPlaying, 220);
			// Bad taps: the score of the first, and the damage of the first that hits a monster.
			TapAt(run, 1, 465f);
			int score = Page.nScore;
			while (Page.Target == null)
				TapAt(run, 1, 465f);
			float hp = Page.Target.fHP;
			TapAt(run, 1, 465f);
			bad[i] = score + " " + (hp - Page.Target.fHP);
			Quit(run);
			run.Run("call PopupGameResult.ClickOK", "frames 70");
		}
		Assert.Equal(bad[0], bad[1]);
	}

	[Theory]
	[InlineData("item")]
	[InlineData("cash")]
	[InlineData("ad")]
	[InlineData("none")]
	public void DeathOpensReviveWhichRevivesByItemCashOrAdOnceOrEndsTheGame(string way)
	{
		GameRun run = ToBattle();
		Info.save.nStartItem[(int)StartItem.eRevive] = way == "item" ? 2 : 0;
		Info.save.nCash = 5;
		Until(run, () => UIMgr.listPage.Count == 0);
		Page.player.fHP = 1f;
		Until(run, () => UIPage.focused is PopupRevive);
		Assert.False(Page.rhythmTool.audioSource.isPlaying);
		if (way == "none")
		{
			// The choices show after a second, then six to choose.
			Assert.DoesNotContain("goRevive/", run.Screen());
			run.Run("frames 400");
			Assert.Contains("PopupRevive/goRevive/textRevive: Revive", run.Screen());
			Assert.IsType<PopupRevive>(UIPage.focused);
			run.Run("frames 30");
			Assert.IsType<PopupGameResult>(UIPage.focused);
			return;
		}
		run.Run(way == "item" ? "call PopupRevive.OnRevive" : way == "cash" ? "call PopupRevive.OnCashRevive" : "call PopupRevive.OnSpecial");
		Until(run, () => UIMgr.listPage.Count == 0, 220);
		// By item 100 HP; by cash or ad 150 (up to the most, 110) and invincible for a while.
		Assert.Equal(way == "item" ? 100f : 110f, Page.player.fHP);
		Assert.Equal(way != "item", Page.CheckSpecial(Special.eInvincible));
		Assert.Equal(way == "item" ? 1 : 0, Info.GetStartItem(StartItem.eRevive));
		Assert.Equal(way == "cash" ? 2 : 5, (int)Info.save.nCash);
		Until(run, () => Page.rhythmTool.audioSource.isPlaying, 5);
		// Only one revive a battle.
		Page.player.fHP = 0.5f;
		Until(run, () => UIPage.focused is PopupGameResult, 300);
	}

	[Fact]
	public void QuittingShowsTheResultAndOkReturnsToMainWithGoldAndExpSaved()
	{
		GameRun run = ToBattle();
		for (int i = 0; i < 3; i++)
			TapAt(run, 1, 597f);
		Page.nGold += 40; // as if picked up
		Quit(run);
		// Score 150 with the level's 1%; a point of exp a note hit.
		string screen = run.Screen();
		Assert.Contains("PopupGameResult/textScore: 151", screen);
		Assert.Contains("PopupGameResult/textGold: 40", screen);
		Assert.Contains("PopupGameResult/textExp: 3", screen);
		run.Run("call PopupGameResult.ClickOK", "frames 70");
		Assert.Contains("PageMain/textGold: 40", run.Screen());

		new GameRun(run.folder).Run("frames 240", "tap", "frames 2");
		Assert.Equal(40, (int)Info.save.nGold);
		Assert.Equal(3, (int)Info.save.nExp);
		Assert.Equal(151, (int)Info.save.nMaxScore);
	}

	[Fact]
	public void TheResultAddsItsBonusesAndTheGoldAdPaysTheGoldOnceMore()
	{
		GameRun run = ToBattle();
		Until(run, () => UIMgr.listPage.Count == 0);
		Page.player.fStat[(int)Stat.eGold] = 50;
		Page.player.fStat[(int)Stat.eScore] = 20;
		Page.player.fStat[(int)Stat.eExp] = 100;
		Page.nGold = 3000;
		Page.nScore = 1000;
		Quit(run);
		string screen = run.Screen();
		Assert.Contains("textScore: 1,210", screen);
		Assert.Contains("textGold: 4,500", screen);
		Assert.Contains("textGoldSub: +50%", screen);
		Assert.Contains("textExpSub: +100%", screen);
		Assert.Equal(4500, (int)Info.save.nGold);

		// More than 2500 gold: OK offers it once more for an ad (40% of the time).
		UnityEngine.Random.InitState(1);
		run.Run("call PopupGameResult.ClickOK");
		Assert.IsType<PopupMsg>(UIPage.focused);
		run.Run("call PopupMsg.ClickYes", "frames 70");
		Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(9000, (int)Info.save.nGold);
		UIMgr.single.OnV4VCResult(true, "", 1);
		Assert.Equal(9000, (int)Info.save.nGold);
	}

	[Fact]
	public void EachBossBeatenGivesAChestAndOneRefreshByAdGivesNewOnes()
	{
		GameRun run = ToBattle();
		KillBoss(11);
		Quit(run);
		Assert.Contains("PopupGameResult/textStage: STAGE 02", run.Screen());
		PopupGameResult result = PopupGameResult.obj;
		Func<string> rewards = () => $"{(int)Info.save.nCash} {(int)Info.save.nTrait} {Info.save.dictEquip.Count} {(int)Info.save.nGold}";
		Assert.Equal(new[] { true, false, false }, result.btnChest.Take(3).Select(b => b.interactable));
		// OK opens the chest first (it paid when made); then a refresh is offered.
		run.Run("call PopupGameResult.ClickOK");
		Assert.False(result.btnChest[0].interactable);
		Assert.True(result.goRefresh.activeSelf);
		string before = rewards();
		run.Run("call PopupGameResult.OnRefresh", "call PopupMsg.ClickYes");
		Assert.True(result.btnChest[0].interactable);
		string after = rewards();
		Assert.NotEqual(before, after);
		run.Run("call PopupGameResult.ClickOK");
		Assert.False(result.goRefresh.activeSelf);
		run.Run("call PopupGameResult.OnRefresh", "call PopupMsg.ClickYes");
		Assert.Equal(after, rewards());
	}
}
