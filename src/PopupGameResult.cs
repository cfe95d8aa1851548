/*
 * Shows the end-of-battle summary, pays the battle's score, gold, exp and trait exp into the save,
 * and rolls up to three reward chests. Awake does all the bookkeeping once: it computes the
 * boosted score, updates records, submits leaderboards, calls CreateChest and saves. CreateChest
 * credits each chest's reward to the save as soon as it is rolled, so opening a chest with
 * ClickChest only reveals it. Refresh shows the one-time reroll button, and RefreshChest rerolls
 * once per popup, gated by bRefreshed. ClickOK opens any unopened chest first and only then leaves
 * for the Main scene or offers the gold ad.
 */
using System;
using System.Text;
using UnityEngine;
using CALMENO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class PopupGameResult : UIPage
{
	public static PopupGameResult obj;
	public Text textScore;
	public Text textScoreSub;
	public Text textGold;
	public Text textGoldSub;
	public RectTransform rtGoldRecord;
	public Text textExp;
	public Text textExpSub;
	public Text textCombo;
	public GameObject goComboSub;
	public Text textPerfect;
	public GameObject goPerfectSub;
	public Text textTPExp;
	public Text textTPExpSub;

	public GameObject goGameOver;
	public GameObject goRefresh;
	public Text textStage;
	public Image imgNew;
	public Image imgChar;
	public Button[] btnChest;
	public Image[] imgChest;
	public Image[] imgChestOpen;
	public Image[] imgChestItem;
	public Image[] imgChestItemClass;
	public Image[] imgChestArrow;
	public Text[] textChestReward;
	public TypefaceAnimator[] taChestReward;
	public Text[] textChestItemClass;
	public Text[] textChestItemLv;
	/// <summary>
	/// Set by RefreshChest so chests can be rerolled once per popup, and read by Refresh to hide
	/// the reroll button afterwards.
	/// </summary>
	bool bRefreshed;

	protected override void Awake()
	{
		base.Awake();
		obj = this;
		textScore.text = Info.nBattleScore.ToString("N0");

		float fScoreFactor = (PageBattle.obj.player.fStat[(int)CALMENO.Stat.eScore]);
		float fGoldFactor = PageBattle.obj.player.fStat[(int)CALMENO.Stat.eGold];
		float fUserExpFactor = PageBattle.obj.player.fStat[(int)CALMENO.Stat.eExp] + (Info.bDoubleExp ? 100f : 0f);
		float fTPExpFactor = 0f;

		// The score gets 1% per point of Info.nLevel plus the player's score stat as a percent.
		// For example, 10000 points at level 5 with a score stat of 20 gives 10000 × (1 + 0.05 +
		// 0.2) = 12500.
		int nScore = (int)((int)Info.nBattleScore * (1f + (int)Info.nLevel * 0.01f + fScoreFactor * 0.01f));
		int nGold = (int)Info.nBattleGold;
		int nExp = (int)Info.nBattleExp;
		int nTPExp = (int)(Info.fBattleTPExp * (1f + fTPExpFactor * 0.01f));


		// This must be read before Info.save.nMaxGold is raised further down, or the gold record
		// badge would never show.
		bool bChangeRecord = Info.save.nMaxGold < nGold;

		textScore.text = nScore.ToString("N0");
		textGold.text = nGold.ToString("N0");
		textExp.text = nExp.ToString("N0");

		textScoreSub.text = string.Empty;
		textGoldSub.text = string.Empty;
		textExpSub.text = string.Empty;

		// nBoss is shown one higher and padded to two digits, so 3 becomes "STAGE 04".
		textStage.text = "STAGE " + ((int)Info.statLast.nBoss + 1).ToString("00");

		imgChar.sprite = RSMgr.GetSprite(BData.GetUnit((short)Info.save.sEquipUnit).strSprite);

		if((int)Info.nLevel > 0)
		{
			textScoreSub.text = BData.GetString("UI0078") + " " + Info.nLevel.ToString() + "%";
		}
		if(fScoreFactor > 0f )
		{
			// The stat is scaled by 0.01 and the % format multiplies by 100 again, so a stat of 20
			// prints as "20%".
			textScoreSub.text += ", " + BData.GetString("STAT022") + (fScoreFactor * 0.01f).ToString(" ###0%");
		}

		textGoldSub.transform.parent.gameObject.SetActive(fGoldFactor > 0f);
		rtGoldRecord.gameObject.SetActive(bChangeRecord);
		// activeInHierarchy reflects the SetActive call two lines up, so the badge shifts further
		// left only when the gold bonus label is visible.
		rtGoldRecord.anchoredPosition = new Vector2(textGoldSub.gameObject.activeInHierarchy ? -136f : -24f, 0f);
		if(fGoldFactor > 0f)
		{
			textGoldSub.text = "+" + (fGoldFactor * 0.01f).ToString("###0%");
		}

		textExpSub.transform.parent.gameObject.SetActive(fUserExpFactor > 0f);
		if(fUserExpFactor > 0f)
		{
			textExpSub.text = "+" + (fUserExpFactor * 0.01f).ToString("###0%");
			textExpSub.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textExpSub.preferredWidth);
		}

		textCombo.text = Info.statLast.nMaxCombo.ToString("####0");
		goComboSub.SetActive(Info.bNewRecordCombo);
		textPerfect.text = Info.statLast.nAdj[(int)Adjust.ePerfect].ToString();
		goPerfectSub.SetActive(Info.bNewRecordPerfect);

		textTPExp.text = nTPExp.ToString();
		textTPExpSub.transform.parent.gameObject.SetActive(fTPExpFactor > 0f);
		textTPExpSub.text = "+" + (fTPExpFactor * 0.01f).ToString("###0%");

		textExp.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textExp.preferredWidth);
		textGold.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textGold.preferredWidth);
		textCombo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textCombo.preferredWidth);
		textPerfect.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textPerfect.preferredWidth);
		textTPExp.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textTPExp.preferredWidth);
		// Places the NEW badge just left of the score text, assuming the text is centred, so it
		// follows the width of the number.
		imgNew.rectTransform.anchoredPosition = new Vector2(-textScore.preferredWidth * 0.5f - 128f, imgNew.rectTransform.anchoredPosition.y);

		// The battle rewards are added here. Chest rewards are added separately in CreateChest,
		// and both are persisted by the SaveManager.Save at the end of Awake.
		Info.save.nGold += nGold;
		Info.save.nExp += nExp;
		Info.save.nTraitExp += nTPExp;

		Info.AddDailyProgress(Daily.eGold, nGold, Operation.eMax);
		Info.AddDailyProgress(Daily.eScore, nScore, Operation.eMax);

		// A new best score also records the equipped unit, and that unit is what the leaderboard
		// submission below sends.
		if ((int)Info.save.nMaxScore < nScore)
		{
			imgNew.gameObject.SetActive(true);
			Info.save.nMaxScore = nScore;
			Info.save.sLastUnit = Info.save.sEquipUnit;
		}
		else
			imgNew.gameObject.SetActive(false);

		// 사용자 최고 점수 전송
		if ( GPGSMgr.single.bLogin && Info.save.nMaxScore >= PlayerPrefs.GetInt("UserMaxScore", 0))
		{
			// The stored best is submitted only when signed in and when it is at least the
			// "UserMaxScore" value kept in PlayerPrefs, which defaults to 0.
			dreamloLeaderBoard.obj.AddScore(Info.GetUserName(), (int)Info.save.nMaxScore, Info.save.sLastUnit);
			PlayerPrefs.SetString("UserName", Info.GetUserName());
		}
		if (Info.save.nMaxGold < nGold)
		{
			Info.save.nMaxGold = nGold;
		}
		GPGSMgr.single.ReportLeaderBoard();

		// Each of the three arrows bobs forever. CreateChest and ClickChest switch them on and off
		// instead of stopping the tweens.
		LeanTween.moveY(imgChestArrow[0].rectTransform, 32f, 0.5f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong(-1);
		LeanTween.moveY(imgChestArrow[1].rectTransform, 32f, 0.5f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong(-1);
		LeanTween.moveY(imgChestArrow[2].rectTransform, 32f, 0.5f).setEase(LeanTweenType.easeOutQuad).setLoopPingPong(-1);

		CreateChest();
		SaveManager.Save();
	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIMgr.focused != this)
				return;

			ClickOK();
		}
	}

	/// <summary>
	/// Each call opens only the first unopened chest, so Escape or OK reveals the chests one at a
	/// time before leaving. When no chest is left, a battle with more than 2500 gold gets a 40%
	/// chance of the doubled-gold ad offer if ads are available. Otherwise the Main scene loads,
	/// but only while this popup is focused.
	/// </summary>
	public void ClickOK()
	{
		for(int i = 0; i < 3; i++)
		{
			if(btnChest[i].interactable)
			{
				ClickChest(i);
				return;
			}
		}

		if (Info.nBattleGold > 2500 && UnityEngine.Random.Range(0, 100) < 40 && Info.CanAds())
		{
			// The body text shows twice the battle gold in place of [Gold], and the alternative
			// button shows the plain amount.
			UIMgr.GetMsg().SetYesNo("AdsGold", BData.GetString("UI0103"), BData.GetString("UI0104").Replace("[Gold]", ((int)Info.nBattleGold * 2).ToString()), BData.GetString("UI0105").Replace("[Gold]", Info.nBattleGold.ToString()), true);
		}
		else
		{
			if (UIMgr.focused == this)
			{
				UIMgr.AddPage("PopupLoading");
				PopupLoading.obj.LoadScene("Main");
			}
		}
	}

	/// <summary>
	/// Clears all three slots, then walks cleared stages from the last boss downward and rolls one
	/// chest per stage, up to three. Each chest's reward goes into the save immediately. With nBoss
	/// at 0 the loop does not run, and every chest stays disabled.
	/// </summary>
	public void CreateChest()
	{
		for(int i = 0; i < 3; i++)
		{
			btnChest[i].interactable = false;
			imgChestOpen[i].gameObject.SetActive(false);
			imgChestItem[i].enabled = false;
			imgChestItemClass[i].enabled = false;
			textChestItemClass[i].text = string.Empty;
			textChestItemLv[i].text = string.Empty;
			textChestReward[i].text = string.Empty;
			taChestReward[i].Stop();
			imgChestArrow[i].enabled = false;
		}

		int nChestIdx = 0;
		int nRewardNum = 0;
		
		for(int i = Info.statLast.nBoss; i > 0; i--)
		{
			if (nChestIdx >= 3)
				break;

			// The stage id is difficulty × 100 + i + 1. For example, difficulty 2 and i = 3 gives
			// stage 204.
			StageData stage = BData.GetStage((short)((int)Info.nDifficult * 100 + i + 1));

			// The integer Random.Range excludes its upper bound, so the drop level runs from
			// nDropMin to nDropMax − 1.
			int nDropLv = UnityEngine.Random.Range(stage.nDropMin, stage.nDropMax);
			int nRewardType = 0;
			// From the 0–100 roll the odds are 1% cash, 3% trait point, 50% item and 46% gold.
			float fProb = UnityEngine.Random.Range(0f, 100f);
			if (fProb < 1.0f)
				nRewardType = 1;
			else if (fProb < 4f)
				nRewardType = 2;
			else if (fProb < 54f)
				nRewardType = 3;
			else
				nRewardType = 4;

			int nEquipProb = UnityEngine.Random.Range(0, 10000);

			btnChest[nChestIdx].interactable = true;
			imgChest[nChestIdx].sprite = RSMgr.GetSprite(GetChestImage(nDropLv));
			imgChestArrow[nChestIdx].enabled = true;

			switch (nRewardType)
			{
				case 1: // CASH
					// The upper bound is exclusive. At drop level 99 this is Range(0, 3), giving
					// 1–3 cash. At level 20, round(0.40) = 0, so the reward is always 1.
					nRewardNum = 1 + UnityEngine.Random.Range(0, 1 + UnityEngine.Mathf.RoundToInt(2f * nDropLv / 99f));
					textChestReward[nChestIdx].text = BData.GetString("UI0178") + "+" + nRewardNum.ToString();
					Info.save.nCash += nRewardNum;
					taChestReward[nChestIdx].progress = 0f;
					break;

				case 2: // T.P
					nRewardNum = 1;
					textChestReward[nChestIdx].text = "T.P +1";
					Info.save.nTrait += nRewardNum;
					taChestReward[nChestIdx].progress = 0f;
					break;

				case 3: // ITEM
					// Out of 10000 rolls, 5% pass 3, 10% pass 2, 45% pass 1 and 40% pass 0 as the
					// byte argument to CreateRandomItem.
					if (nEquipProb < 500)
						nRewardNum = 3;
					else if (nEquipProb < 1500)
						nRewardNum = 2;
					else if (nEquipProb < 6000)
						nRewardNum = 1;
					else
						nRewardNum = 0;

					PlayerEquipData data = Info.CreateRandomItem(nDropLv, (byte)nRewardNum);
					EquipData equip = BData.GetEquip(data.sID);
					Info.AddDailyProgress(Daily.eNewItem, 1, Operation.eOverwrite);
					Info.AddPlayerItem(data);

					// Any grade other than S, A or B is shown as "C".
					textChestItemClass[nChestIdx].text = data.byGrade == (byte)ItemGrade.S ? "S" :
						data.byGrade == (byte)ItemGrade.A ? "A" :
						data.byGrade == (byte)ItemGrade.B ? "B" : "C";

					imgChestItemClass[nChestIdx].color = data.byGrade == (byte)ItemGrade.S ? Color.cyan :
						data.byGrade == (byte)ItemGrade.A ? new Color(0.12f, 1f, 0f) :
						data.byGrade == (byte)ItemGrade.B ? new Color(0.6f, 0f, 1f) : new Color(0.4f, 0.4f, 0.4f);

					imgChestItemClass[nChestIdx].enabled = true;
					imgChestItem[nChestIdx].sprite = RSMgr.GetSprite(equip.strSprite);
					imgChestItem[nChestIdx].enabled = true;
					textChestItemLv[nChestIdx].text = "Lv." + data.nItemLevel.ToString();
					break;

				case 4: // GOLD
					// At drop level 10 this is Range(150, 750), which gives 150 to 749 gold.
					nRewardNum = UnityEngine.Random.Range(100 + nDropLv * 5, 500 + nDropLv * 25);
					textChestReward[nChestIdx].text = "+" + nRewardNum.ToString() + "G";
					Info.save.nGold += nRewardNum;
					taChestReward[nChestIdx].progress = 0f;
					break;
			}

			nChestIdx++;
		}

		Refresh();

	}

	/// <summary>
	/// Picks the chest sprite in bands of 20 levels, and every level of 80 or more uses "chest_5".
	/// </summary>
	string GetChestImage(int nLevel)
	{
		if(nLevel < 20)
		{
			return "chest_1";
		}
		else if(nLevel < 40)
		{
			return "chest_2";
		}
		else if(nLevel < 60)
		{
			return "chest_3";
		}
		else if(nLevel < 80)
		{
			return "chest_4";
		}
		else
		{
			return "chest_5";
		}
	}

	/// <summary>
	/// The interactable check stops a chest from being revealed twice. The reward itself was
	/// already granted in CreateChest.
	/// </summary>
	public void ClickChest(int i)
	{
		if (!btnChest[i].interactable)
			return;

		btnChest[i].interactable = false;
		imgChestOpen[i].gameObject.SetActive(true);
		imgChestArrow[i].enabled = false;
		taChestReward[i].Play();
		Info.PlaySound("Congr");
		Refresh();
	}

	/// <summary>
	/// Rerolls all chests once per popup. The new rewards are added on top of the earlier ones, and
	/// the save is written straight away.
	/// </summary>
	public void RefreshChest()
	{
		if (bRefreshed)
			return;

		bRefreshed = true;
		CreateChest();
		Info.PlaySound("Archive");
		SaveManager.Save();
	}

	/// <summary>
	/// Only opens the yes/no prompt tagged "AdsRefreshChest". RefreshChest is not called from here.
	/// </summary>
	public void OnRefresh()
	{
		UIMgr.GetMsg().SetYesNo("AdsRefreshChest", BData.GetString("UI0177"), BData.GetString("UI0179"), BData.GetString("UI0149"), true);
	}

	void Refresh()
	{
		bool bRefresh = true;

		for (int i = 0; i < 3; i++)
		{
			if (btnChest[i].interactable)
			{
				bRefresh = false;
				break;
			}
		}

		// The reroll button appears only when every chest has been opened, at least one boss was
		// cleared, ads are available and no reroll has been used yet.
		goRefresh.SetActive(bRefresh && (int)Info.statLast.nBoss > 0 && Info.CanAds() && !bRefreshed);
	}
}
