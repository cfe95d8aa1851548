using CALMENO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Boot, language, the save across a restart, the loading fade and the page stack, played through the host.</summary>
public class BootTests
{
	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	[Fact]
	public void BootLoadsDataPreloadsSongsSignsInFillsTheBarAndATapOpensMain()
	{
		GameRun g = new GameRun().Run("frames 20");
		PageStart page = (PageStart)UIMgr.single;
		Assert.Equal("헤드폰을 권장합니다.", page.textWarning.text);
		Assert.Equal("LOADING", page.textLoading.text);
		Assert.InRange(page.imgFill.fillAmount, 0.1f, 0.9f);
		Assert.True(GPGSMgr.single.bLogin);
		Assert.Equal("Player", Info.GetUserName());

		// A tap before the bar is full, or while the language is asked, does nothing.
		g.Run("tap", "frames 100");
		Assert.Equal("Start", Scene);
		Assert.Equal(1f, page.imgFill.fillAmount);
		Assert.Contains("PRESS ANY SCREEN!", g.Screen());
		Assert.IsType<PopupLang>(UIPage.focused);
		g.Run("tap", "call PopupLang.SelectLang 1", "tap");
		Assert.Equal("Start", Scene);

		g.Run("call PopupLang.Confirm", "tap", "frames 1");
		Assert.Equal("Main", Scene);
	}

	[Fact]
	public void ChosenLanguageIsSavedAndTextsSwitchWhenItIsChangedFromOptions()
	{
		GameRun g = new GameRun().Run("frames 240");
		PopupLang popup = (PopupLang)UIPage.focused;
		Assert.DoesNotContain("textButton", g.Screen());
		g.Run("call PopupLang.SelectLang 2");
		Assert.Contains("PopupLang/goButton/textButton: OK", g.Screen());
		Assert.Equal(new[] { 0f, 0f, 1f }, new[] { popup.imgLang[0].color.a, popup.imgLang[1].color.a, popup.imgLang[2].color.a });
		g.Run("call PopupLang.Confirm", "tap", "frames 2");
		Assert.Contains("textTraitName: 基本攻撃", g.Screen());

		g.Run("call PageMain.ClickPopup PopupOption", "call PopupOption.ChangeLanguage", "call PopupLang.SelectLang 1", "call PopupLang.Confirm", "frames 1");
		string screen = g.Screen();
		Assert.Contains("textTraitName: Base Attack", screen);
		Assert.DoesNotContain("基本攻撃", screen);

		new GameRun(g.folder);
		Assert.Equal(1, (int)Info.save.sLang);
	}

	[Fact]
	public void SaveAndPreferencesSurviveARestart()
	{
		GameRun g = new GameRun().ToMain();
		Info.AddDailyProgress(BData.GetDaily(Info.GetDailyIndex(0)).eType, 1, Operation.eAdd);
		g.Run("call PageMain.ClickPopup PopupOption", "call PopupOption.MusicToggle", "call PopupOption.Close");

		// A new process in the same folder: no language asked, the first character, the music off and the day's dailies kept.
		g = new GameRun(g.folder).Run("frames 240", "tap", "frames 2");
		Assert.Equal("Main", Scene);
		Assert.Equal(1, (int)Info.save.sLang);
		Assert.True(Info.GetPlayerUnit(0).bOwn);
		Assert.False((bool)Info.save.bMusic);
		Assert.Equal(0f, PageMain.obj.rhythmTool.audioSource.volume);
		Assert.Equal(1, Info.GetDailyProg(0));
	}

	[Fact]
	public void LoadingFadesOutLoadsTheSceneFadesInAndGoes()
	{
		GameRun g = new GameRun().ToMain().Run("call UIMgr.AddPage PopupLoading", "call PopupLoading.LoadScene Main", "frames 29");
		PageMain before = PageMain.obj;
		PopupLoading loading = PopupLoading.obj;
		Assert.Same(loading, UIPage.focused);
		Assert.InRange(loading.cg.alpha, 0.4f, 0.6f);

		g.Run("frames 40");
		Assert.True(before == null);
		Assert.True(PageMain.obj != null);
		Assert.True(loading != null);
		Assert.InRange(loading.cg.alpha, 0.6f, 0.95f);

		g.Run("frames 60");
		Assert.True(loading == null);
		Assert.Same(PageMain.obj, UIPage.focused);
	}

	[Fact]
	public void FocusFollowsPopupsAsTheyOpenAndCloseAndEscapeClosesOnlyTheTop()
	{
		GameRun g = new GameRun().ToMain();
		Assert.Same(PageMain.obj, UIPage.focused);
		g.Run("call PageMain.ClickPopup PopupOption");
		PopupOption option = (PopupOption)UIPage.focused;
		g.Run("call UIMgr.GetMsg", "call PopupMsg.SetMsg Hello");
		PopupMsg msg = (PopupMsg)UIPage.focused;

		g.Run("key Escape");
		Assert.True(msg == null);
		Assert.True(option != null);
		Assert.Same(option, UIPage.focused);
		g.Run("key Escape");
		Assert.True(option == null);
		Assert.Same(PageMain.obj, UIPage.focused);
	}
}
