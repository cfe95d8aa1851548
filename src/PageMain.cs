using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The main screen: gold, cash and level, the quest, trait, equipment and character lists, and the
/// way into a battle.
/// </summary>
public class PageMain : UIMgr
{
	public static PageMain obj;

	[Header("Sound Settings")]
	public RhythmTool rhythmTool;
	public AudioClip acMain;
	public AudioSource asFX;

	[Header("Top Settings")]
	public Text textGold;
	public Text textCash;
	public Text textLevel;
	public GameObject goAlarmDaily;
	public GameObject goAlarmQuest;

	[Header("Quest Settings")]
	public QuestElt[] listQuest;

	[Header("Trait Settings")]
	public TraitElt[] listTrait;
	public Text textTraitName;
	public Text textTraitDesc;
	public Text textTraitPoint;

	[Header("Equip Settings")]
	public ShopItemElt[] listItem;
	public GameObject goDetail;
	public Image imgDetail;
	public Text textDetailName;
	public Text textDetailLevel;
	public Text textDetailGrade;
	public Text textDetailMain;
	public Text textDetailStat;
	public Text textDetailNum;
	public Text textDetailPrice;

	[Header("Unit Settings")]
	public Image imgUnit;
	public Text textUnitName;
	public Text textUnitDesc;
	public Text textUnitPrice;
	public GameObject goUnitLock;

	long uidDetail = -1;
	short sShowUnit = 0;
	Trait eTrait;

	public int nGold
	{
		get { return Info.save.nGold; }
		set
		{
			Info.save.nGold = value;
			Refresh();
		}
	}

	public int nCash
	{
		get { return Info.save.nCash; }
		set
		{
			Info.save.nCash = value;
			Refresh();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		obj = this;
	}

	protected override void Start()
	{
		base.Start();

		// A new save has no character yet; the first one is given and equipped.
		if (Info.save.sEquipUnit < 0)
		{
			Info.SetPlayerUnit(0, true, 1);
			Info.save.sEquipUnit = 0;
			Info.save.sLastUnit = 0;
			SaveManager.Save();
		}

		// The day's dailies scale with the level, so it is worked out first.
		Info.CheckLevel();
		Info.CheckNewDaily();

		// Battles' trait exp becomes points, each point wanting more than the one before.
		while ((int)Info.save.nTraitExp >= Info.GetTraitNeedExp(Info.save.nAccTrait))
		{
			Info.save.nTraitExp -= Info.GetTraitNeedExp(Info.save.nAccTrait);
			Info.save.nAccTrait++;
			Info.save.nTrait++;
		}

		GPGSMgr.single.CheckAchievement();

		rhythmTool.audioSource.volume = Info.save.bMusic ? 0.6f : 0;
		asFX.volume = Info.save.bSound ? 1 : 0;
		rhythmTool.NewSong(acMain);

		Refresh();
		ReallocQuest();
		RefreshTrait(Trait.eBAtk);
		RefreshItem(-1);
		ShowUnit(sShowUnit);

		if (Info.GetBeatNPC() != -1)
			AddPage("PopupBeatNPC");
		else
			CheckLevelUp();
	}

	public void OnReadyToPlay()
	{
		rhythmTool.Play();
	}

	public void OnEndOfSong()
	{
		rhythmTool.Play();
	}

	public void Refresh()
	{
		textGold.text = nGold.ToString("N0");
		textCash.text = nCash.ToString("N0");
		textLevel.text = "Lv." + Info.nLevel.ToString();
	}

	public void PlaySound(string strName)
	{
		asFX.PlayOneShot(RSMgr.GetAudio(strName));
	}

	/// <summary>
	/// Opens the level-up reward for the next level not yet paid, one at a time.
	/// </summary>
	public void CheckLevelUp()
	{
		if ((int)Info.nLevel <= (int)Info.save.nLastRewardedLevel)
			return;

		PopupLevelUp popup = (PopupLevelUp)AddPage("PopupLevelUp");
		popup.SetLevelUp((int)Info.save.nLastRewardedLevel + 1);
	}

	public void RefreshAlarm()
	{
		bool bQuest = false;
		for (int i = 0; i < listQuest.Length; i++)
			bQuest |= listQuest[i].bReady;

		goAlarmDaily.SetActive(Info.CheckDaily());
		goAlarmQuest.SetActive(bQuest);
	}

	public void ReallocQuest()
	{
		for (int i = 0; i < listQuest.Length; i++)
			listQuest[i].Refresh();

		RefreshAlarm();
	}

	/// <summary>
	/// What the top buttons call: PopupOption, PopupDaily, PopupCash or PopupBlackMarket.
	/// </summary>
	public void ClickPopup(string strName)
	{
		PlaySound("Button_A");
		AddPage(strName);
	}

	public void ClickBattle()
	{
		PlaySound("Button_A");
		GetMsg().SetDifficult();
	}

	/// <summary>
	/// Offers a random boost for an ad before the battle of the difficulty chosen.
	/// </summary>
	public void CallBattle()
	{
		GetMsg().SetYesNo("AdsBoost", BData.GetString("UI0202"), BData.GetString("UI0148"), BData.GetString("UI0149"));
	}

	#region Trait
	public void RefreshTrait(Trait eID)
	{
		eTrait = eID;
		for (int i = 0; i < listTrait.Length; i++)
			listTrait[i].Refresh(eID);

		TraitData data = BData.GetTrait(eID);
		textTraitName.text = BData.GetString(data.strName);
		textTraitDesc.text = BData.GetString(data.strDesc);
		textTraitPoint.text = Info.save.nTrait.ToString();
	}

	/// <summary>
	/// Learns the selected trait when it is open (as TraitElt shows it) and the points cover its cost.
	/// </summary>
	public void ClickLearnTrait()
	{
		TraitData data = BData.GetTrait(eTrait);
		if (!TraitElt.CheckOpen(data) || (int)Info.save.nTrait < data.nCost || !Info.AddTrait(eTrait))
			return;

		SaveManager.Save();
		RefreshTrait(eTrait);
	}
	#endregion

	#region Equip
	public void RefreshItem(long uid)
	{
		List<long> listUID = new List<long>();
		foreach (var key in Info.save.dictEquip.Keys)
			listUID.Add((long)key);

		for (int i = 0; i < listItem.Length; i++)
			listItem[i].SetItem(i < listUID.Count, i < listUID.Count ? listUID[i] : -1);

		goDetail.SetActive(Info.GetPlayerItem(uidDetail) != null);
	}

	public void SetDetailEquip(long uid)
	{
		PlayerEquipData data = Info.GetPlayerItem(uid);
		EquipData equip = BData.GetEquip(data.sID);
		uidDetail = uid;
		data.bNew = false;

		string[] desc = Info.GetEquipDiffDesc(uid, true);
		imgDetail.sprite = RSMgr.GetSprite(equip.strSprite);
		textDetailName.text = BData.GetString(equip.strName);
		textDetailLevel.text = "Lv." + data.nItemLevel.ToString() + " +" + data.nItemEnchant.ToString();
		textDetailGrade.text = (byte)data.byGrade == (byte)ItemGrade.S ? "S" : (byte)data.byGrade == (byte)ItemGrade.A ? "A" : (byte)data.byGrade == (byte)ItemGrade.B ? "B" : "C";
		textDetailMain.text = desc[2];
		textDetailStat.text = desc[0];
		textDetailNum.text = desc[1];
		textDetailPrice.text = Info.GetEquipSellPrice(uid).ToString("N0") + "G";
		goDetail.SetActive(true);
	}

	public void ClickEquip()
	{
		Info.save.nEquipItem[(int)BData.GetEquip(Info.GetPlayerItem(uidDetail).sID).eType] = uidDetail;
		SaveManager.Save();
		SetDetailEquip(uidDetail);
		RefreshItem(uidDetail);
	}

	public void ClickEnchant()
	{
		((PopupItemEnchant)AddPage("PopupItemEnchant")).RefreshItem(uidDetail);
	}

	public void ClickSell()
	{
		GetMsg().SetYesNo("ItemSell", BData.GetString("UI0203").Replace("[Gold]", Info.GetEquipSellPrice(uidDetail).ToString("N0")), BData.GetString("UI0148"), BData.GetString("UI0149"));
	}

	public void EquipSell()
	{
		PlayerEquipData data = Info.GetPlayerItem(uidDetail);
		if (data == null)
			return;

		EquipData equip = BData.GetEquip(data.sID);
		if (Info.save.nEquipItem[(int)equip.eType] == uidDetail)
			Info.save.nEquipItem[(int)equip.eType] = -1;

		PlaySound("Cash");
		nGold += Info.GetEquipSellPrice(uidDetail);
		Info.save.dictEquip.Remove(data.UID);
		uidDetail = -1;
		SaveManager.Save();
		RefreshItem(-1);
		ReallocQuest();
	}
	#endregion

	#region Unit
	/// <summary>
	/// What a character's button calls: shows it, with its price or its lock.
	/// </summary>
	public void ShowUnit(short sID)
	{
		UnitData data = BData.GetUnit(sID);
		sShowUnit = sID;
		imgUnit.sprite = RSMgr.GetSprite(data.strSprite);
		textUnitName.text = BData.GetString(data.strName);
		textUnitDesc.text = BData.GetString(data.strDesc);
		textUnitPrice.text = Info.GetPlayerUnit(sID).bOwn ? string.Empty : GetUnitPrice(false).ToString("N0");
		goUnitLock.SetActive(!Info.CheckUnlockUnit(sID));
	}

	int GetUnitPrice(bool bDiscount)
	{
		UnitData data = BData.GetUnit(sShowUnit);
		int nPrice = data.nCash > 0 ? data.nCash : data.nPrice;
		return bDiscount ? nPrice * 7 / 10 : nPrice;
	}

	/// <summary>The cash or gold the shown character is priced in.</summary>
	int GetUnitFunds()
	{
		return BData.GetUnit(sShowUnit).nCash > 0 ? nCash : nGold;
	}

	/// <summary>
	/// Chooses the shown character when owned; else offers the discount ad when it can be bought
	/// at the discount, or buys it at full price.
	/// </summary>
	public void ClickBuyUnit()
	{
		if (Info.GetPlayerUnit(sShowUnit).bOwn)
		{
			Info.save.sEquipUnit = sShowUnit;
			SaveManager.Save();
		}
		else if (Info.CheckUnlockUnit(sShowUnit) && GetUnitFunds() >= GetUnitPrice(true))
			GetMsg().SetYesNo("AdsDiscountUnit", BData.GetString("UI0204"), BData.GetString("UI0148"), BData.GetString("UI0149"), true);
		else
			PayUnit(false);
	}

	public void PayUnit(bool bDiscount)
	{
		UnitData data = BData.GetUnit(sShowUnit);
		int nPrice = GetUnitPrice(bDiscount);
		if (Info.GetPlayerUnit(sShowUnit).bOwn || !Info.CheckUnlockUnit(sShowUnit))
			return;

		if (GetUnitFunds() < nPrice)
		{
			GetMsg().SetMsg(BData.GetString("UI0106"));
			return;
		}

		if (data.nCash > 0)
			nCash -= nPrice;
		else
			nGold -= nPrice;

		PlaySound("Cash");
		Info.SetPlayerUnit(sShowUnit, true, 1);
		Info.save.sEquipUnit = sShowUnit;
		SaveManager.Save();
		ShowUnit(sShowUnit);
		ReallocQuest();
	}
	#endregion
}
