using System;
using System.Globalization;
using System.Linq;
using CALMENO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Ads, store, sign-in, leaderboards and the popups of the main screen.</summary>
public class ServicesTests
{
	static GameRun Boot(Action<SaveData> save = null)
	{
		GameRun g = new GameRun();
		save?.Invoke(Info.save);
		return g.ToMain();
	}

	/// <summary>The same save started again, as a new process would.</summary>
	static GameRun Reboot(GameRun g) { return new GameRun(g.folder).Run("frames 240", "tap", "frames 2"); }

	static string Shown(GameRun g, string path)
	{
		string line = g.Screen().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(path + ": "));
		Assert.True(line != null, path + " not shown");
		return line.Substring(path.Length + 2);
	}

	static int Number(string s) { return int.Parse(s.TrimEnd('G'), NumberStyles.AllowThousands, CultureInfo.CurrentCulture); }
	static string Top() { return UIMgr.listPage.Count == 0 ? "none" : UIMgr.listPage.Last().GetType().Name; }
	static int Cash { get { return Info.save.nCash; } }

	static PlayerEquipData NewItem()
	{
		PlayerEquipData item = Info.CreateRandomItem(10, 1);
		Info.AddPlayerItem(item);
		return item;
	}

	[Fact]
	public void AdsPayTheirKindAfterACompletedViewOnlyOnce()
	{
		GameRun g = Boot().Run("call PageMain.set_nGold 1000", "call PageMain.ShowUnit 1", "call PageMain.ClickBuyUnit", "call PopupMsg.ClickYes");
		Assert.True(Info.GetPlayerUnit(1).bOwn);
		Assert.Equal(300, (int)Info.save.nGold);
		Assert.Equal("none", Top());

		g.Run("call PageMain.CallBattle", "call PopupMsg.ClickYes");
		int boost = Info.GetStartItem(StartItem.eRandom);
		Assert.InRange(boost, 1, 8);
		AdColony.ShowV4VC(false, "");
		Assert.Equal(1, UIMgr.listPage.Count(p => p is PopupLoading));
		Assert.Equal(boost, Info.GetStartItem(StartItem.eRandom));
		g.Run("frames 150");
		Assert.Equal("Battle", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void DailyShowsThreeMissionsPaysAFinishedOneOnceAndRefreshesOnceByAd()
	{
		GameRun g = Boot().Run("call PageMain.ClickPopup PopupDaily");
		for (int i = 0; i < 3; i++)
			Assert.Equal("0 / " + Info.GetDailyNum(i), Shown(g, "PopupDaily/textQuestProg" + i));

		int reward = Info.GetDailyReward(0);
		g.Run("call PopupDaily.GetReward 0");
		Assert.Equal(0, Cash);
		g.Run($"call Info.AddDailyProgress {BData.GetDaily(Info.GetDailyIndex(0)).eType} {Info.GetDailyNum(0)} eOverwrite", "call PopupDaily.GetReward 0", "call PopupDaily.GetReward 0");
		Assert.Equal(reward, Cash);
		Assert.True(Info.GetDailyComplete(0));

		g.Run("call PopupDaily.AdRefresh", "call PopupMsg.ClickYes");
		Assert.Equal("PopupDaily", Top());
		Assert.False(Info.GetDailyComplete(0));
		string missions = string.Join(",", Enumerable.Range(0, 3).Select(i => Info.GetDailyIndex(i) + "/" + Info.GetDailyNum(i)));
		g.Run("call PopupDaily.AdRefresh", "call PopupMsg.ClickYes");
		Assert.Equal(missions, string.Join(",", Enumerable.Range(0, 3).Select(i => Info.GetDailyIndex(i) + "/" + Info.GetDailyNum(i))));

		Reboot(g);
		Assert.Equal(reward, Cash);
	}

	[Fact]
	public void EnchantCostsGoldAndAFailedPlus5IsRepairedByCashOrAd()
	{
		GameRun g = Boot();
		PlayerEquipData item = NewItem();
		g.Run("call PageMain.set_nGold 100000", "call UIMgr.AddPage PopupItemEnchant", "call PopupItemEnchant.RefreshItem " + item.UID);
		int cost = Number(Shown(g, "PopupItemEnchant/textEnchantPrice"));
		g.Run("call PopupItemEnchant.Enchant", "frames 61");
		Assert.Equal(1, (int)item.nItemEnchant);
		Assert.Equal(100000 - cost, (int)Info.save.nGold);

		FailFrom(g, item, 5);
		Assert.Equal(0, (int)item.nItemEnchant);
		int price = Number(Shown(g, "PopupItemEnchant/goFail/textRepairPrice"));
		Assert.True(price > 0);
		g.Run("call PopupItemEnchant.CallRepair true");
		Assert.Equal("PopupCash", Top());
		Assert.Equal(0, (int)item.nItemEnchant);
		g.Run("call PopupCash.Close", "call PageMain.set_nCash " + price, "call PopupItemEnchant.CallRepair true");
		Assert.Equal(5, (int)item.nItemEnchant);
		Assert.Equal(0, Cash);

		FailFrom(g, item, 5);
		g.Run("call PopupItemEnchant.CallRepair false");
		Assert.Equal(5, (int)item.nItemEnchant);
		Assert.Equal(0, Cash);
		Reboot(g);
		Assert.Equal(5, (int)Info.GetPlayerItem(item.UID).nItemEnchant);
	}

	/// <summary>Enchants from that level until one fails.</summary>
	static void FailFrom(GameRun g, PlayerEquipData item, int nLevel)
	{
		for (int i = 0; i < 100; i++)
		{
			item.nItemEnchant = nLevel;
			g.Run("call PopupItemEnchant.Enchant", "frames 61");
			if (item.nItemEnchant <= nLevel)
				return;
		}
		Assert.Fail("no failure in 100 enchants");
	}

	[Fact]
	public void EnchantNeedsGoldAndAFailureBelowPlus5KeepsTheItem()
	{
		GameRun g = Boot();
		PlayerEquipData item = NewItem();
		g.Run("scene Main", "frames 1", "call ShopItemElt.OnClick", "call PageMain.ClickEnchant", "call PopupItemEnchant.Enchant", "frames 61");
		Assert.Equal("PopupMsg", Top());
		Assert.Equal(0, (int)item.nItemEnchant);

		g.Run("call PopupMsg.ClickYes", "call PageMain.set_nGold 1000000");
		FailFrom(g, item, 4);
		Assert.Equal(4, (int)item.nItemEnchant);
		Assert.DoesNotContain("goFail/", g.Screen());
	}

	[Fact]
	public void BlackMarketSellsItsItemForCashOrSendsToTheCashShop()
	{
		GameRun g = Boot().Run("call PageMain.ClickPopup PopupBlackMarket", "call PopupBlackMarket.Purchase");
		Assert.Equal("PopupCash", Top());
		Assert.Empty(Info.save.dictEquip);

		int price = Number(Shown(g, "PopupBlackMarket/textItemPrice"));
		string level = Shown(g, "PopupBlackMarket/textItemLevel");
		g.Run("call PopupCash.Close", "call PageMain.set_nCash " + (price + 1), "call PopupBlackMarket.Purchase");
		Assert.Equal(1, Cash);
		Assert.Equal(level, "Lv." + Info.save.dictEquip.Values.Single().nItemLevel);
		Assert.True(PageMain.obj.listItem[0].gameObject.activeSelf);
	}

	[Fact]
	public void CashShopShowsSevenPricesAndTheStoreNeverPays()
	{
		GameRun g = Boot().Run("call PageMain.ClickPopup PopupCash");
		for (int i = 0; i < 7; i++)
			Assert.DoesNotContain("Error", Shown(g, "PopupCash/textItemPrice" + i));
		g.Run("call PopupCash.Purchase 2");
		Assert.Equal(0, Cash);
		Assert.Equal(0, Info.GetStartItem(StartItem.eRevive));
		Assert.Equal("none", Top());
	}

	[Fact]
	public void AStorePurchasePaysItsPacksGemsAndBoosts()
	{
		GameRun g = Boot();
		Purchaser.single.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("consumablegem660", ProductType.Consumable), null)));
		Assert.Equal(660, Cash);
		Assert.Equal(5, Info.GetStartItem(StartItem.eRevive));
		Assert.Equal("660", Shown(g, "PageMain/textCash"));
		// An id the game does not sell pays nothing.
		Purchaser.single.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("consumablegem1", ProductType.Consumable), null)));
		Assert.Equal(660, Cash);
	}

	[Fact]
	public void EachLevelPaysOnceAndMoreAfterAnAd()
	{
		GameRun g = Boot(s => s.nExp = 175);
		Assert.Equal("2", Shown(g, "PopupLevelUp/textLevel"));
		g.Run("call PopupLevelUp.ClickNormal");
		Assert.Equal(3, Cash);
		Assert.Equal("3", Shown(g, "PopupLevelUp/textLevel"));
		g.Run("call PopupLevelUp.ClickSpecial");
		Assert.Equal(3 + 9, Cash);
		Assert.Equal("none", Top());
		AdColony.ShowV4VC(false, "");
		Assert.Equal(12, Cash);

		Reboot(g);
		Assert.Equal("none", Top());
		Assert.Equal(12, Cash);
	}

	[Fact]
	public void OptionsToggleMusicAndSoundAndSaveOnClose()
	{
		GameRun g = Boot().Run("call PageMain.ClickPopup PopupOption", "call PopupOption.MusicToggle", "call PopupOption.SoundToggle");
		Assert.Equal("OFF", Shown(g, "PopupOption/textBtnMusic"));
		Assert.Equal(0f, PageMain.obj.rhythmTool.audioSource.volume);
		Assert.Equal(0f, PageMain.obj.asFX.volume);
		g.Run("call PopupOption.Close");

		Reboot(g);
		Assert.False(Info.save.bMusic || Info.save.bSound);
		Assert.Equal(0f, PageMain.obj.rhythmTool.audioSource.volume);
		Assert.Equal(0f, PageMain.obj.asFX.volume);
	}

	[Fact]
	public void SummonShowsAPetsCardThenEachObtainedItemInTurn()
	{
		GameRun g = Boot().Run("call UIMgr.AddPage PopupPetSummon", "call PopupPetSummon.SetPet 3", "frames 60");
		Assert.Equal("Got A-class " + BData.GetString(BData.GetPet(3).strName) + "!", Shown(g, "PopupPetSummon/textGet"));
		Assert.True(PopupPetSummon.obj.goMain.activeSelf);
		g.Run("call PopupPetSummon.Close");
		Assert.Equal("none", Top());

		Info.listItemGet.Add(NewItem().UID);
		Info.listItemGet.Add(NewItem().UID);
		g.Run("call UIMgr.AddPage PopupPetSummon", "call PopupPetSummon.SetItem true");
		Assert.Equal("+1", Shown(g, "PopupPetSummon/textMorePanel/textMore"));
		g.Run("call PopupPetSummon.Close");
		Assert.Equal("PopupPetSummon", Top());
		g.Run("call PopupPetSummon.Close");
		Assert.Equal("none", Top());
	}

	[Fact]
	public void AchievementsAndScoresReachTheSignInServiceOnlyWhenSignedIn()
	{
		GameRun g = Boot().Run("call GPGSMgr.LogoutGPGS");
		Info.save.nExp = 1000;
		Info.save.nMaxScore = 1234;
		g.Run("scene Main", "call GPGSMgr.ReportLeaderBoard");
		PlayGamesPlatform platform = PlayGamesPlatform.Instance;
		Assert.Empty(platform.achievements);
		Assert.Empty(platform.scores);

		// Every character at the top level: the one-at-the-top achievement and the all-at-the-top one.
		foreach (short sID in BData.dictUnit.Keys)
			Info.SetPlayerUnit(sID, true, 10);
		g.Run("call GPGSMgr.LoginGPGS", "scene Main", "call GPGSMgr.ReportLeaderBoard", "call GPGSMgr.ShowAchievement");
		Assert.Equal("Player", Info.GetUserName());
		Assert.Contains("ACHIEVEMENT_ID_LEVEL_5", platform.achievements.Keys);
		Assert.Contains("ACHIEVEMENT_ID_MAX_CHAR", platform.achievements.Keys);
		Assert.Contains("ACHIEVEMENT_ID_ALL_MAX_CHAR", platform.achievements.Keys);
		Assert.Equal(1234, platform.scores["LEADERBOARD_ID_MAX_SCORE"]);
		Assert.Contains(g.log, l => l.StartsWith("[Achievements] ") && l.Contains("ACHIEVEMENT_ID_LEVEL_5"));
	}

	[Fact]
	public void ANewBestScoreReachesTheWebLeaderboardAndARankRowShowsIt()
	{
		GameRun g = Boot().Run("call PageMain.ClickBattle", "call PopupMsg.ClickYes", "call PopupMsg.ClickNo", "frames 70",
			"call PopupTutorial.Next", "call PopupTutorial.Next", "call PopupTutorial.Next", "frames 240");
		PageBattle.obj.nScore = 1000;
		g.Run("key Escape", "call PopupPause.Quit");
		int nBest = Info.save.nMaxScore;
		Assert.True(nBest > 1000);
		Assert.Equal("[dreamlo] Player " + nBest + ": best score kept", Assert.Single(g.log, l => l.StartsWith("[dreamlo] ")));

		g.Run("call PopupGameResult.ClickOK", "frames 70", "call RankElt.SetRank Player 1 " + nBest + " " + Info.save.sLastUnit + " true");
		Assert.Equal(nBest.ToString(), Shown(g, "PageMain/Rank/textScore"));
		Assert.Equal("Player", Shown(g, "PageMain/Rank/textName"));
		Assert.Equal("1", Shown(g, "PageMain/Rank/textRank"));
	}
}
