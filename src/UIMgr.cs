using UnityEngine;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The page a scene starts on, and the stack of popups opened over it.
/// </summary>
public class UIMgr : UIPage
{
	public static UIMgr single;
	public static List<UIPage> listPage = new List<UIPage>();

	protected override void Awake()
	{
		base.Awake();
		single = this;
		listPage.Clear();
	}

	/// <summary>
	/// Opens the popup of that name on top, its canvas sorted above the one below.
	/// </summary>
	public static UIPage AddPage(string strName)
	{
		UIPage below = focused;
		GameObject go = Instantiate(Resources.Load<GameObject>(strName));
		UIPage page = go.GetComponent<UIPage>();
		page.canvas.sortingOrder = (below != null ? below.canvas.sortingOrder : 0) + 10;
		listPage.Add(page);
		return page;
	}

	public static void RemoveTop()
	{
		if (listPage.Count == 0)
			return;

		UIPage page = listPage[listPage.Count - 1];
		listPage.RemoveAt(listPage.Count - 1);
		Destroy(page.gameObject);
	}

	public static PopupMsg GetMsg()
	{
		return (PopupMsg)AddPage("PopupMsg");
	}

	public static void ShowCashShop()
	{
		AddPage("PopupCash");
	}

	/// <summary>
	/// Shows a rewarded video; OnV4VCResult pays the kind's reward when the view completes.
	/// </summary>
	public void ShowAd(Ads eKind)
	{
		Info.eAds = eKind;
		AdColony.ShowV4VC(false, Info.strADCZoneID);
	}

	public void OnV4VCResult(bool success, string name, int amount)
	{
		Ads eKind = Info.eAds;
		Info.eAds = Ads.eNone;
		if (!success || eKind == Ads.eNone)
			return;

		if (focused is PopupMsg)
			RemoveTop();

		switch (eKind)
		{
		case Ads.eBoost:
			Info.AddStartItem(StartItem.eRandom);
			SaveManager.Save();
			AddPage("PopupLoading");
			PopupLoading.obj.LoadScene("Battle");
			break;
		case Ads.eRevive:
			PopupRevive.obj.StartRevive(true);
			break;
		case Ads.eGold:
			Info.save.nGold += Info.nBattleGold;
			SaveManager.Save();
			AddPage("PopupLoading");
			PopupLoading.obj.LoadScene("Main");
			break;
		case Ads.eDiscount:
			PageMain.obj.PayUnit(true);
			break;
		case Ads.eLvUpCash:
			Info.save.nLastRewardedLevel++;
			PageMain.obj.nCash += 9;
			SaveManager.Save();
			RemoveTop();
			Info.PlaySound("Cash");
			PageMain.obj.CheckLevelUp();
			break;
		case Ads.eDailyRefresh:
			Info.DailyRefresh();
			break;
		case Ads.eRefreshChest:
			PopupGameResult.obj.RefreshChest();
			break;
		case Ads.eRepairItem:
			PopupItemEnchant.obj.Repair(false);
			break;
		}
	}
}
