using System.Linq;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main screen and its popups through the host; what a battle leaves in the save is set before going back to Main.</summary>
public class MainTests
{
	static int Cash { get { return Info.save.nCash; } }
	static int Gold { get { return Info.save.nGold; } }

	[Fact]
	public void MainGivesANewSaveItsCharacterShowsMoneyAndLevelMakesTheDaysDailies()
	{
		GameRun g = new GameRun().ToMain();
		Assert.Equal(0, (short)Info.save.sEquipUnit);
		Assert.True(Info.GetPlayerUnit(0).bOwn);
		Assert.True(PageMain.obj.goAlarmDaily.activeSelf);
		Assert.False(PageMain.obj.goAlarmQuest.activeSelf);

		// Back from a battle on a later day, at level 50, with a quest done.
		Info.save.nGold = 12345;
		Info.save.nCash = 67;
		Info.save.nExp = Enumerable.Range(0, 49).Sum(Info.GetNeedExp);
		Info.save.stat.nGame = 1;
		ObscuredPrefs.SetInt("DailyDateYear", 2000);
		g.Run("scene Main", "frames 1");
		string screen = g.Screen();
		Assert.Contains("PageMain/textGold: " + 12345.ToString("N0"), screen);
		Assert.Contains("PageMain/textCash: 67", screen);
		Assert.Contains("PageMain/textLevel: Lv.50", screen);
		Assert.True(PageMain.obj.goAlarmQuest.activeSelf);
		for (int i = 0; i < 3; i++)
		{
			// Made for a level-50 player: halfway from the least reward to the most.
			DailyData daily = BData.GetDaily(Info.GetDailyIndex(i));
			Assert.Equal(daily.nRewardMin + (daily.nRewardMax - daily.nRewardMin) / 2, Info.GetDailyReward(i));
			Assert.InRange(Info.GetDailyNum(i), daily.nNumMin, daily.nNumMax);
		}
	}

	[Fact]
	public void ChosenDifficultyWithoutTheBoostReachesTheBattleScene()
	{
		GameRun g = new GameRun().ToMain().Run("call PageMain.ClickBattle");
		Assert.Contains("Choose a difficulty", g.Screen());
		g.Run("call PopupMsg.ClickThird");
		Assert.Contains("Watch an ad for a random boost?", g.Screen());
		g.Run("call PopupMsg.ClickNo");
		for (int i = 0; i < 90 && SceneManager.GetActiveScene().name != "Battle"; i++)
			Host.Execute("frames 1");
		Assert.Equal("Battle", SceneManager.GetActiveScene().name);
		Assert.Equal(2, (int)Info.nDifficult);
		Assert.Equal(0, Info.GetStartItem(StartItem.eRandom));
	}

	[Fact]
	public void QuestsShowProgressPerTypeAndAFinishedStepPaysOnce()
	{
		GameRun g = new GameRun().ToMain();
		Info.save.stat.nGame = 1;
		Info.save.stat.nMon = 5;
		g.Run("scene Main", "frames 1");
		QuestElt[] quests = PageMain.obj.listQuest;
		Assert.Equal("5 / 10", quests[(int)Quest.eMonster].textGuage.text);
		Assert.Equal("1 / 5", quests[(int)Quest.eLevel].textGuage.text);
		Assert.Equal("1 / 2", quests[(int)Quest.eCountChar].textGuage.text);
		Assert.False(quests[(int)Quest.eMonster].bReady);
		QuestElt game = quests[(int)Quest.eGame];
		Assert.True(game.bReady);
		// Only the finished quest shows its "Claim"; none is done.
		string screen = g.Screen();
		Assert.Single(screen.Split('\n'), l => l.EndsWith(": Claim"));
		Assert.Contains("PageMain/Quest2/goGet/textGet: Claim", screen);
		Assert.DoesNotContain(": Done", screen);

		g.Run("call Quest2.QuestElt.Click", "call Quest2.QuestElt.Click");
		Assert.Equal(200, Gold);
		Assert.Equal(2, Cash);
		Assert.Equal("ChallengerⅡ", game.textTitle.text);
		Assert.Equal("1 / 10", game.textGuage.text);
		Assert.False(PageMain.obj.goAlarmQuest.activeSelf);
	}

	[Fact]
	public void AnOwnedItemIsListedShownEquippedForTheBattleAndSold()
	{
		GameRun g = new GameRun().ToMain();
		PlayerEquipData item = new PlayerEquipData { UID = Info.save.ItemUID++, sID = 1, byGrade = (byte)ItemGrade.B, nItemLevel = 10 };
		item.eStat[0] = Stat.eRAtk;
		item.fFactor[0] = 0.5f;
		Info.AddPlayerItem(item);
		g.Run("scene Main", "frames 1");
		ShopItemElt[] list = PageMain.obj.listItem;
		Assert.Equal(new[] { true, false }, new[] { list[0].gameObject.activeSelf, list[1].gameObject.activeSelf });
		Assert.True(!list[0].goEquip.activeSelf && list[0].goLock.activeSelf);

		list[0].OnClick();
		int price = Info.GetEquipSellPrice(item.UID);
		string screen = g.Screen();
		Assert.Contains("textDetailName: " + BData.GetString(BData.GetEquip(item.sID).strName), screen);
		Assert.Contains("textDetailLevel: Lv.10 +0", screen);
		Assert.Contains("textDetailGrade: B", screen);
		Assert.Contains("textDetailPrice: " + price + "G", screen);
		Assert.False(list[0].goLock.activeSelf);

		// Equipped, its stat is the hero's in the next battle (the first character has none of its own).
		g.Run("call PageMain.ClickEquip");
		Assert.True(list[0].goEquip.activeSelf);
		g.Run("scene Battle", "frames 1");
		Assert.Equal(Info.GetStatConvert(item, 0, 0), PageBattle.obj.player.fStat[(int)Stat.eRAtk]);
		g.Run("scene Main", "frames 1", "call ShopItemElt.OnClick", "call PageMain.ClickSell");
		list = PageMain.obj.listItem;
		Assert.Equal("1 / 3", PageMain.obj.listQuest[(int)Quest.eCountItem].textGuage.text);
		Assert.Contains("Sell for " + price + "G?", g.Screen());
		g.Run("call PopupMsg.ClickYes");
		Assert.Equal(price, Gold);
		Assert.Empty(Info.save.dictEquip);
		Assert.Equal(-1, (long)Info.save.nEquipItem[(int)Equip.eWeapon]);
		Assert.Equal("0 / 3", PageMain.obj.listQuest[(int)Quest.eCountItem].textGuage.text);
		Assert.False(list[0].gameObject.activeSelf);
		Assert.DoesNotContain("textDetail", g.Screen());
	}

	[Fact]
	public void AnUnlockedCharacterIsBoughtAnOwnedOneChosenAndALockedOrUnaffordableOneRefused()
	{
		GameRun g = new GameRun().ToMain().Run("call PageMain.ShowUnit 5");
		PageMain page = PageMain.obj;
		Assert.True(page.goUnitLock.activeSelf);
		// Without the discount's price no ad is offered.
		g.Run("call PageMain.ShowUnit 1", "call PageMain.ClickBuyUnit");
		Assert.False(page.goUnitLock.activeSelf);
		Assert.Contains("Not enough funds.", g.Screen());
		Assert.False(Info.GetPlayerUnit(1).bOwn);

		// Escape closes the ad's offer; No buys at full price.
		Info.save.nGold = 1500;
		g.Run("call PopupMsg.ClickYes", "call PageMain.ClickBuyUnit", "key Escape");
		Assert.Same(page, UIPage.focused);
		Assert.Equal(1500, Gold);
		g.Run("call PageMain.ClickBuyUnit", "call PopupMsg.ClickNo");
		Assert.True(Info.GetPlayerUnit(1).bOwn);
		Assert.Equal(500, Gold);
		Assert.Equal(1, (short)Info.save.sEquipUnit);
		Assert.Equal("", page.textUnitPrice.text);
		Assert.Equal("2 / 2", page.listQuest[(int)Quest.eCountChar].textGuage.text);
		g.Run("call PageMain.ShowUnit 0", "call PageMain.ClickBuyUnit");
		Assert.Equal(0, (short)Info.save.sEquipUnit);
		Assert.Same(page, UIPage.focused);

		// Owning the first unlocks the fifth; the seventh wants a best score of 30,000.
		g.Run("call PageMain.ShowUnit 5");
		Assert.False(page.goUnitLock.activeSelf);
		Info.save.nGold = 100000;
		g.Run("call PageMain.ShowUnit 7", "call PageMain.ClickBuyUnit");
		Assert.True(page.goUnitLock.activeSelf);
		Assert.Same(page, UIPage.focused);
		Assert.False(Info.GetPlayerUnit(7).bOwn);
		Assert.Equal(100000, Gold);
	}

	[Fact]
	public void TraitsShowOpenPointsAndSelectionBattlesExpBecomesPointsAndATraitIsLearned()
	{
		GameRun g = new GameRun().ToMain();
		TraitElt[] traits = PageMain.obj.listTrait;
		Assert.Equal("0/10", traits[(int)Trait.eBAtk].textNum.text);
		Assert.Equal(Color.gray, traits[(int)Trait.eCAtk].imgFrame.color);
		Assert.DoesNotContain("Trait" + (int)Trait.eCAtk + "/", g.Screen());

		// Combo attack, not open yet, is not learned.
		Info.save.nTrait = 1;
		g.Run("call PageMain.RefreshTrait eCAtk", "call PageMain.ClickLearnTrait");
		Assert.Equal(0, Info.GetTrait(Trait.eCAtk));

		// Level 3 and a point in base attack open combo attack, which wants both. Battles' trait exp
		// of 100 + 110 + 5 gives two more points, 5 left over.
		Info.save.nExp = 10 + 160;
		Info.save.nTraitExp = 215;
		Info.AddTrait(Trait.eCrScore, false);
		g.Run("scene Main", "frames 1", "call PageMain.ClickLearnTrait", "call PageMain.RefreshTrait eCAtk");
		Assert.Equal(5, (int)Info.save.nTraitExp);
		traits = PageMain.obj.listTrait;
		TraitElt baseAtk = traits[(int)Trait.eBAtk], comboAtk = traits[(int)Trait.eCAtk], crScore = traits[(int)Trait.eCrScore];
		Assert.Equal(Color.white, comboAtk.imgFrame.color);
		Assert.True(comboAtk.goNum.activeSelf);
		Assert.Equal("1/10", baseAtk.textNum.text);
		Assert.True(crScore.imgOverFrame.gameObject.activeSelf);
		Assert.False(crScore.goNum.activeSelf);
		Assert.Equal(new[] { comboAtk }, traits.Where(t => t.goHighlight.activeSelf));
		Assert.Contains("PageMain/textTraitPoint: 2", g.Screen());
		g.Run("call PageMain.ClickLearnTrait", "call PageMain.ClickLearnTrait", "call PageMain.ClickLearnTrait");
		Assert.Equal("2/10", comboAtk.textNum.text);
		Assert.Contains("PageMain/textTraitPoint: 0", g.Screen());
	}

	[Fact]
	public void EachPassedNpcPaysOnceAndTheLevelUpRewardFollows()
	{
		GameRun g = new GameRun().ToMain();
		Info.save.nMaxScore = 25000;
		Info.save.nExp = 10;
		g.Run("scene Main", "frames 1");
		PopupBeatNPC popup = (PopupBeatNPC)UIPage.focused;
		Assert.Single(UIMgr.listPage);
		Assert.Equal("Beat Bella", popup.textNPCName.text);
		g.Run("call PopupBeatNPC.GetReward");
		Assert.Equal(10, Cash);
		Assert.Equal("Rookie Ray", popup.textNPCName.text);
		g.Run("call PopupBeatNPC.GetReward");
		Assert.Equal("2", ((PopupLevelUp)UIPage.focused).textLevel.text);
		g.Run("scene Main", "frames 1");
		Assert.Equal(15, Cash);
		Assert.IsType<PopupLevelUp>(UIPage.focused);
	}

	[Fact]
	public void MessageYesNoAndDifficultyFormsRunTheirCommandsAndClose()
	{
		GameRun g = new GameRun().ToMain().Run("call UIMgr.GetMsg", "call PopupMsg.SetYesNo Docs Rate? Yes No", "call PopupMsg.ClickNo");
		Assert.DoesNotContain(g.log, l => l.StartsWith("OpenURL"));
		g.Run("call UIMgr.GetMsg", "call PopupMsg.SetYesNo Docs Rate? Yes No", "call PopupMsg.ClickYes");
		Assert.Contains("OpenURL https://store.example/app", g.log);

		// The difficulty form: its close leaves the difficulty; each of its buttons sets one and offers the boost
		// (the third: ChosenDifficultyWithoutTheBoostReachesTheBattleScene).
		Info.nDifficult = 3;
		g.Run("call PageMain.ClickBattle", "key Escape");
		Assert.Same(PageMain.obj, UIPage.focused);
		string[] buttons = { "ClickYes", "ClickNo", "ClickThird", "ClickForth" };
		foreach (int i in new[] { 0, 1, 3 })
		{
			g.Run("call PageMain.ClickBattle", "call PopupMsg." + buttons[i]);
			Assert.Equal(i, (int)Info.nDifficult);
			Assert.Single(UIMgr.listPage);
			Assert.Equal(BData.GetString("UI0202"), ((PopupMsg)UIPage.focused).textMsg.text);
			g.Run("call PopupMsg.Close");
		}
		Assert.Same(PageMain.obj, UIPage.focused);
	}
}
