/*
 * Runs the enchant screen for one player item, identified by uid. RefreshItem draws the current
 * level, cost, success rate and per-stat gain, or the repair panel when bFailed is set. Enchant
 * charges gold, rolls success and saves, then ShowEnchant animates the gauge before setting
 * bFailed and redrawing. A failure at +5 or above drops the item to +0 and remembers the lost
 * level in nPreEnchant. Repair restores that level for cash or through an ad, and Cancel gives it
 * up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using CALMENO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class PopupItemEnchant : UIPage
{
	public static PopupItemEnchant obj;
	public Image imgItem;
	public Text textItemEnchantNum;
	public Text textItemEnchantRate;
	public Text textItemWarning;
	public Text textItemFailed;
	public Text[] textItemStatName;
	public Text[] textItemStatNum;
	public Text[] textItemStatDiff;
	public GameObject[] goItemStat;
	public Image imgEnchantGuage;
	public Text textBtnEnchant;
	public Text textBtnClose;
	public Text textBtnAds;
	public Text textBtnCash;
	public Text textBtnCancel;
	public Text textEnchantPrice;
	public Text textRepairPrice;
	public Button[] btnEnchant;
	public GameObject goEnchant;
	public GameObject goFail;
	public Text textUpgSucc;
	public Text textUpgFail;
	public TypefaceAnimator taUpgSucc;
	public TypefaceAnimator taUpgFail;
	public ParticleElt psSucc;
	public ParticleElt psFail;
	public ParticleSystemRenderer[] pRender;
	/// <summary>
	/// uid is the item shown. nPreEnchant is −1 unless a failed enchant reset a level that Repair
	/// can still restore.
	/// </summary>
	long uid;
	bool bFailed;
	int nPreEnchant = -1;

	protected override void Awake()
	{
		base.Awake();
		obj = this;

		textItemWarning.text = BData.GetString("UI0189");
		textItemFailed.text = BData.GetString("UI0190") + "\n" + BData.GetString("UI0191");
		textBtnEnchant.text = BData.GetString("UI0183");
		textBtnAds.text = BData.GetString("UI0192");
		textBtnCash.text = BData.GetString("UI0178");
		textBtnClose.text = BData.GetString("UI0149");
		textBtnCancel.text = BData.GetString("UI0149");
		textUpgSucc.text = BData.GetString("UI0175");
		textUpgFail.text = BData.GetString("UI0176");

		bFailed = false;
	}

	public void RefreshItem(long _uid)
	{
		// Keeps the effect particles two sorting steps above this popup's canvas.
		for (int i = 0; i < pRender.Length; i++)
			pRender[i].sortingOrder = canvas.sortingOrder + 2;

		uid = _uid;
		PlayerEquipData data = Info.GetPlayerItem(uid);
		EquipData equip = BData.GetEquip(data.sID);

		// +10 is the ceiling: the next-level preview and the enchant button are disabled from
		// there.
		bool bMax = (int)data.nItemEnchant >= 10;

		imgItem.sprite = RSMgr.GetSprite(equip.strSprite);

		textItemEnchantRate.text = string.Empty;

		// The cost grows with item level and with the Info.nLevelItemUpg entry for the current
		// enchant. Level 10 with an entry of 2 costs 50 + 300 + 200 = 550 gold, and a trait factor
		// of 10 cuts that to 495. Enchant repeats this formula, so the two must stay in step.
		int nEnchantCost = 50 + (int)data.nItemLevel * 30 + ((int)data.nItemLevel * 10 * (int)Info.nLevelItemUpg[(int)data.nItemEnchant]);
		nEnchantCost = (int)(nEnchantCost - nEnchantCost * Info.GetTraitFactor(Trait.eItemUpCost) * 0.01f);
		int nRepairPrice = 0;

		if (bFailed)
		{
			// Item level 10 with a lost level of 7 gives 1 + 5 + 7 = 13 cash.
			nRepairPrice = Mathf.RoundToInt(1f + (int)data.nItemLevel * 0.5f + (int)data.nItemLevel * 0.1f * nPreEnchant);
		}

		textItemEnchantNum.text = "+" + data.nItemEnchant.ToString(); // + enchant 출력.

		if (!bMax)
		{
			// fRateItemUpg holds a percent from 0 to 100. It is scaled down here because the %
			// format scales it back up.
			textItemEnchantRate.text = BData.GetString("UI0188") + " : " + (Info.fRateItemUpg[(int)data.nItemEnchant] * 0.01f).ToString("##0.#%"); // 확률.
			textItemEnchantNum.text += " ▶ +" + ((int)data.nItemEnchant + 1).ToString(); // + enchant 출력.
		}

		textRepairPrice.text = nRepairPrice.ToString();
		textRepairPrice.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textRepairPrice.preferredWidth);

		textEnchantPrice.text = nEnchantCost.ToString("N0") + "G";

		// Stat slots whose stat is eNone are hidden. The UI arrays must be at least as long as
		// data.eStat.
		for (int i = 0; i < data.eStat.Length; i++)
		{
			goItemStat[i].SetActive(data.eStat[i] != CALMENO.Stat.eNone);
			if (!goItemStat[i].activeInHierarchy)
				continue;

			textItemStatName[i].text = "◈ " + Info.GetStatName(data.eStat[i]);
			textItemStatNum[i].text = Info.GetStatConvert(data, i, (int)data.nItemEnchant).ToString(Info.bStatPer[(int)data.eStat[i]] ? "#####0.#" : "#####0.#") + (Info.bStatPer[(int)data.eStat[i]] ? "%" : string.Empty);
			if (bMax)
				textItemStatDiff[i].text = string.Empty;
			else
				textItemStatDiff[i].text = "▲(+" + (Info.GetStatConvert(data, i, (int)data.nItemEnchant + 1) - Info.GetStatConvert(data, i, (int)data.nItemEnchant)).ToString(Info.bStatPer[(int)data.eStat[i]] ? "#####0.#" : "#####0.#") + (Info.bStatPer[(int)data.eStat[i]] ? "%" : string.Empty) + ")";
		}

		// Button 0 is enchant and button 2 is the ad option.
		btnEnchant[0].interactable = !bMax;
		btnEnchant[2].interactable = Info.CanAds();

		imgEnchantGuage.fillAmount = 0f;
		goEnchant.SetActive(!bFailed);
		goFail.SetActive(bFailed);
	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIMgr.focused != this)
				return;

			if (goEnchant.activeInHierarchy)
				Close();
			else if (goFail.activeInHierarchy)
				Cancel();
		}
	}

	public void Enchant()
	{
		PlayerEquipData data = Info.GetPlayerItem(uid);
		int nEnchantCost = 50 + (int)data.nItemLevel * 30 + ((int)data.nItemLevel * 10 * (int)Info.nLevelItemUpg[(int)data.nItemEnchant]);
		nEnchantCost = (int)(nEnchantCost - nEnchantCost * Info.GetTraitFactor(Trait.eItemUpCost) * 0.01f);

		// The cost is checked against and taken from PageMain.obj.nGold, so this popup relies on
		// the main page being loaded.
		if (PageMain.obj.nGold < nEnchantCost)
		{
			UIMgr.GetMsg().SetMsg(BData.GetString("UI0106"));
			return;
		}

		// Gold is deducted on both success and failure.
		bool bSucc = UnityEngine.Random.Range(0f, 100f) < Info.fRateItemUpg[(int)data.nItemEnchant];

		Info.PlaySound("Cash2");
		PageMain.obj.nGold -= nEnchantCost;

		nPreEnchant = -1;
		if (bSucc)
		{
			data.nItemEnchant++;
			Info.AddDailyProgress(Daily.eUpgItem, 1, Operation.eAdd);
		}
		else if ((int)data.nItemEnchant >= 5)
		{
			nPreEnchant = (int)data.nItemEnchant;
			data.nItemEnchant = 0;
		}

		// The result is saved before the animation, so it stands even if the popup closes
		// mid-animation.
		SaveManager.Save();

		StartCoroutine(ShowEnchant(bSucc));
	}

	public void CallRepair(bool bPaid)
	{
		if (bPaid)
		{
			Repair(true);
		}
		else
		{
			UIMgr.single.ShowAd(Ads.eRepairItem);
		}
	}
	/// <summary>
	/// Restores nPreEnchant as the enchant level. The paid path needs enough cash, otherwise it
	/// opens the cash shop and changes nothing.
	/// </summary>
	public void Repair(bool bPaid)
	{
		PlayerEquipData data = Info.GetPlayerItem(uid);
		int nRepairPrice = Mathf.RoundToInt(1f + (int)data.nItemLevel * 0.5f + (int)data.nItemLevel * 0.1f * nPreEnchant);

		if (bPaid && PageMain.obj.nCash < nRepairPrice)
		{
			UIMgr.ShowCashShop();
			return;
		}

		if (bPaid)
			PageMain.obj.nCash -= nRepairPrice;

		data.nItemEnchant = nPreEnchant;
		nPreEnchant = -1;
		bFailed = false;
		SaveManager.Save();
		Info.PlaySound("Archive");

		RefreshItem(uid);
	}

	/// <summary>
	/// Fills the gauge over about one second while buttons 0 and 1 are disabled. Afterwards only
	/// button 1 is re-enabled here, and button 0 is set again by RefreshItem.
	/// </summary>
	IEnumerator ShowEnchant(bool bSucc)
	{
		btnEnchant[0].interactable = btnEnchant[1].interactable = false;

		float fTime = 0f;
		while (true)
		{
			fTime = Mathf.Min(1f, fTime + Time.deltaTime);

			imgEnchantGuage.fillAmount = fTime;
			if (fTime >= 1f)
				break;

			yield return null;
		}

		if (bSucc)
		{
			Info.PlaySound("Congr");
			taUpgSucc.Play();
			psSucc.Play();
		}
		else
		{
			Info.PlaySound("Miss");
			taUpgFail.Play();
			psFail.Play();
		}

		// bFailed is set only after the animation, so the repair panel appears once the failure
		// effect starts.
		if (nPreEnchant != -1)
			bFailed = true;

		RefreshItem(uid);
		btnEnchant[1].interactable = true;
	}

	/// <summary>
	/// Abandons the repair. The item stays at the +0 it was already saved at.
	/// </summary>
	public void Cancel()
	{
		bFailed = false;
		nPreEnchant = -1;
		RefreshItem(uid);
	}

	public void Close()
	{
		UIMgr.RemoveTop();
		PageMain.obj.SetDetailEquip(uid);
	}
}
