/*
 * Modal popup pages built on UIPage, each pushed onto the UIMgr page stack and taken off again
 * with UIMgr.RemoveTop. Each one reacts to Escape only while UIMgr.focused is that page. PopupMsg
 * reuses one dialog in several layouts and decides what its buttons do from a command string
 * stored by the setter. PopupPause, PopupRevive and PopupTutorial run a countdown before handing
 * control back to PageBattle. PopupPetSummon reveals a pet or works through the Info.listItemGet
 * queue one entry per Close, and PopupOption changes flags in Info.save and writes them to disk
 * only when it closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
 
/// <summary>
/// Dialog that is shown as a notice, a yes/no question or a four-way difficulty choice; one of the
/// three setters must run before any click handler so that strCmd and the visible buttons agree.
/// </summary>
public class PopupMsg : UIPage {
	public Text textYes = null;
	public Text textNo = null;
	public Text textMsg = null;
	public Text[] textDifficult = null;
	public GameObject goYes = null;
	public GameObject goNo = null;
	public GameObject goClose = null;
	public GameObject goDifficult = null;
	/// <summary>
	/// Command key read by every click handler; an empty or unmatched value falls through to the
	/// default branch, which only removes the popup.
	/// </summary>
	private string strCmd = string.Empty;

	/// <summary>
	/// Notice layout with only the Yes button; clearing strCmd makes ClickYes just close the popup.
	/// </summary>
	public void SetMsg(string strMsg)
	{
		goYes.SetActive(true);
		goNo.SetActive(false);
		goClose.SetActive(false);
		goDifficult.SetActive(false);
		textMsg.text = strMsg;
		textYes.text = BData.GetString("UI0005");
		strCmd = string.Empty;
	}

	/// <summary>
	/// cmd must equal a case label in ClickYes or ClickNo exactly for any action beyond closing;
	/// canClose also changes what Escape does in Update.
	/// </summary>
	public void SetYesNo(string cmd, string strMsg, string strYes, string strNo, bool canClose = false)
	{
		strCmd = cmd;
		goYes.SetActive(true);
		goNo.SetActive(true);
		goClose.SetActive(canClose);
		goDifficult.SetActive(false);
		textMsg.text = strMsg;
		textYes.text = strYes;
		textNo.text = strNo;
	}

	/// <summary>
	/// Difficulty layout with the Yes/No buttons hidden; textDifficult needs at least four entries,
	/// and the handlers for this command write Info.nDifficult as 0 (ClickYes), 1 (ClickNo), 2
	/// (ClickThird) or 3 (ClickForth).
	/// </summary>
	public void SetDifficult()
	{
		goYes.SetActive(false);
		goNo.SetActive(false);
		goClose.SetActive(true);
		goDifficult.SetActive(true);
		strCmd = "Difficult";
		textMsg.text = BData.GetString("UI0182");
		textDifficult[0].text = BData.GetString("UI0184");
		textDifficult[1].text = BData.GetString("UI0200");
		textDifficult[2].text = BData.GetString("UI0185");
		textDifficult[3].text = BData.GetString("UI0186");
	}

	protected override void Update()
	{
		base.Update();
		
		// Escape prefers the close button, then No, then Yes: in the difficulty layout it closes
		// without choosing, in a yes/no dialog without canClose it acts as No, and for a notice it
		// triggers the closing Yes.
		if (Input.GetKeyDown (KeyCode.Escape) && UIMgr.focused == this) {
			if (goClose.activeInHierarchy) Close();
			else if (goNo.activeInHierarchy) ClickNo();
			else ClickYes();
		}
	}

	public void ClickYes()
	{
		// The ad commands and Quit leave the popup on the stack; the other commands remove it
		// before their follow-up call runs.
		switch (strCmd) {
		case "AdsBoost": UIMgr.single.ShowAd(CALMENO.Ads.eBoost); break;
		case "AdsGold": UIMgr.single.ShowAd(CALMENO.Ads.eGold); break;
		case "AdsDiscountUnit": UIMgr.single.ShowAd(CALMENO.Ads.eDiscount); break;
		case "AdsDailyRefresh": UIMgr.single.ShowAd(CALMENO.Ads.eDailyRefresh); break;
		case "AdsRefreshChest": UIMgr.single.ShowAd(CALMENO.Ads.eRefreshChest); break;
		case "Docs": Application.OpenURL("https://store.example/app"); UIMgr.RemoveTop(); break;
		case "Quit": Application.Quit(); break;
		case "ItemSell": UIMgr.RemoveTop(); PageMain.obj.EquipSell(); break;
		// PageMain.obj is checked here before CallBattle, but the ItemSell branch calls it without
		// a check.
		case "Difficult": UIMgr.RemoveTop(); Info.nDifficult = 0; if (PageMain.obj) PageMain.obj.CallBattle(); break;
		default: UIMgr.RemoveTop(); break;
		}
	}

	public void ClickNo()
	{
		// Declining AdsBoost or AdsGold loads a scene through PopupLoading, whose static obj must
		// be set once AddPage returns; AdsDailyRefresh and AdsRefreshChest have no branch here and
		// only close.
		switch (strCmd) {
		case "AdsBoost": UIMgr.RemoveTop(); UIMgr.AddPage("PopupLoading"); PopupLoading.obj.LoadScene("Battle"); break;
		case "AdsGold": UIMgr.RemoveTop(); UIMgr.AddPage("PopupLoading"); PopupLoading.obj.LoadScene("Main"); break;
		case "AdsDiscountUnit": UIMgr.RemoveTop(); PageMain.obj.PayUnit(false); break;
		case "Difficult": UIMgr.RemoveTop(); Info.nDifficult = 1; if (PageMain.obj) PageMain.obj.CallBattle(); break;
		default: UIMgr.RemoveTop(); break;
		}
	}

	/// <summary>
	/// Only the difficulty command does anything beyond closing; the same holds for ClickForth.
	/// </summary>
	public void ClickThird()
	{
		switch (strCmd) {
		case "Difficult": UIMgr.RemoveTop(); Info.nDifficult = 2; if (PageMain.obj) PageMain.obj.CallBattle(); break;
		default: UIMgr.RemoveTop(); break;
		}
	}

	public void ClickForth()
	{
		switch (strCmd) {
		case "Difficult": UIMgr.RemoveTop(); Info.nDifficult = 3; if (PageMain.obj) PageMain.obj.CallBattle(); break;
		default: UIMgr.RemoveTop(); break;
		}
	}

	public void Close()
	{
		UIMgr.RemoveTop();
	}
}

/// <summary>
/// Settings page that shows Info.save.bMusic and bSound as on/off images and localized labels; the
/// toggles change save data in memory, and only Close writes it to disk.
/// </summary>
public class PopupOption : UIPage {
	public Image imgMusicOn = null;
	public Image imgMusicOff = null;
	public Image imgSoundOn = null;
	public Image imgSoundOff = null;
	public Text textMusic = null;
	public Text textSound = null;
	public Text textLanguage = null;
	public Text textHomepage = null;
	public Text textBtnMusic = null;
	public Text textBtnSound = null;
	public Text textBtnLanguage = null;
	public Text textBtnHomepage = null;
	public Text textMessage = null;
	public Text textVersion = null;
	public Text textClose = null;
	public Text textTitle = null;
	public Text textTutorial = null;
	public Text textOpen = null;

	protected override void Awake()
	{
		base.Awake ();

		Refresh ();
	}

	/// <summary>
	/// Rebuilds every image and label from the current save flags, so it can be called again after
	/// any change; each toggle button picks one of two strings based on its flag.
	/// </summary>
	public void Refresh()
	{
		imgMusicOn.gameObject.SetActive (Info.save.bMusic);
		imgMusicOff.gameObject.SetActive (!Info.save.bMusic);
		imgSoundOn.gameObject.SetActive (Info.save.bSound);
		imgSoundOff.gameObject.SetActive (!Info.save.bSound);

		textMusic.text = BData.GetString ("UI0118");
		textSound.text = BData.GetString ("UI0119");
		textBtnMusic.text = BData.GetString (Info.save.bMusic ? "UI0121" : "UI0120");
		textBtnSound.text = BData.GetString (Info.save.bSound ? "UI0121" : "UI0120");
		textLanguage.text = BData.GetString ("UI0122");
		textBtnLanguage.text = BData.GetString ("UI0123");
		textHomepage.text = BData.GetString ("UI0124");
		textBtnHomepage.text = BData.GetString ("UI0125");
		textClose.text = BData.GetString ("UI0126");
		textVersion.text = "Version "+Application.version;
		textMessage.text = string.Empty;
		textTitle.text = BData.GetString ("UI0151");
		textTutorial.text = BData.GetString ("UI0139");
		textOpen.text = BData.GetString ("UI0165");
	}

	protected override void Update()
	{
		base.Update();
		
		if (Input.GetKeyDown (KeyCode.Escape) && UIMgr.focused == this)
		{
			Close ();
		}
	}

	/// <summary>
	/// Plays the click before flipping the flag, then sets PageMain's rhythm audio to 0.6 when on
	/// and 0 when off; PageMain.obj must exist.
	/// </summary>
	public void MusicToggle()
	{
		Info.PlaySound ("Button_C");
		Info.save.bMusic = !Info.save.bMusic;
		PageMain.obj.rhythmTool.audioSource.volume = Info.save.bMusic ? 0.6f : 0;
		Refresh ();
	}

	/// <summary>
	/// Effects volume goes to 1 or 0 on PageMain.asFX, which again requires PageMain.obj.
	/// </summary>
	public void SoundToggle()
	{
		Info.PlaySound ("Button_C");
		Info.save.bSound = !Info.save.bSound;
		PageMain.obj.asFX.volume = Info.save.bSound ? 1 : 0;
		Refresh ();
	}

	public void ChangeLanguage()
	{
		Info.PlaySound ("Button_C");
		UIMgr.AddPage ("PopupLang");
	}

	public void VisitHomepage()
	{
		Info.PlaySound ("Button_C");
		Application.OpenURL ("https://homepage.example/");
	}

	/// <summary>
	/// Opens the tutorial at phases 0 to 4; PopupTutorial.obj must already be assigned by that
	/// page's Awake when AddPage returns.
	/// </summary>
	public void CallHelp()
	{
		Info.PlaySound ("Button_C");
		UIMgr.AddPage ("PopupTutorial");
		PopupTutorial.obj.SetPhase (0, 4);
	}

	/// <summary>
	/// Saves before removing the page, so closing with Escape also keeps the toggles.
	/// </summary>
	public void Close()
	{
		Info.PlaySound ("Button_C");
		SaveManager.Save ();
		UIMgr.RemoveTop ();
	}
}

/// <summary>
/// Pause menu with two states: the menu with resume, quit and tempo controls, and a resume
/// countdown after which the battle is unpaused.
/// </summary>
public class PopupPause : UIPage {
	public Text textResume = null;
	public Text textQuit = null;
	public Text textCount = null;
	public Image imgBack = null;
	public GameObject goTempo = null;

	/// <summary>
	/// Seconds left in the resume countdown; it counts down from 3.5.
	/// </summary>
	private float fTime = 0.0f;
	private bool bResume = false;

	protected override void Awake()
	{
		base.Awake ();

		textResume.text = BData.GetString ("UI0128");
		textQuit.text = BData.GetString ("UI0116");
		textCount.gameObject.SetActive (false);
		goTempo.SetActive (true);
	}

	protected override void Update()
	{
		base.Update();
		
		if (bResume) {
			// Clamping at zero lets the exact equality check below succeed once the time runs out.
			fTime = Mathf.Max(fTime-Time.deltaTime, 0.0f);
			Debug.Log (fTime.ToString());
			textCount.text = fTime.ToString("#0");
			if (fTime == 0) {
				PageBattle.obj.OnPause(false);
				UIMgr.RemoveTop ();
			}
		} else {
			if (Input.GetKeyDown (KeyCode.Escape) && UIMgr.focused == this && !bResume)
			{
				Resume ();
			}
		}
	}

	/// <summary>
	/// Hides the buttons' parent objects and the tempo control, then fades the background to clear
	/// over 3 s while a 3.5 s countdown runs; bResume turns Escape handling off.
	/// </summary>
	public void Resume()
	{
		textCount.gameObject.SetActive (true);
		goTempo.SetActive (false);
		textResume.transform.parent.gameObject.SetActive (false);
		textQuit.transform.parent.gameObject.SetActive (false);
		imgBack.CrossFadeColor (new Color(0,0,0,0), 3.0f, true, true);
		bResume = true;
		fTime = 3.5f;
	}

	/// <summary>
	/// Has an effect only while a battle page exists; the tempo control is hidden once the resume
	/// countdown starts.
	/// </summary>
	public void TempoChange(int i)
	{
		if (PageBattle.obj != null) PageBattle.obj.ChangeTempo (i);
	}

	/// <summary>
	/// Unpauses and removes the popup before calling GameOver(true) on the battle.
	/// </summary>
	public void Quit()
	{
		PageBattle.obj.OnPause(false);
		UIMgr.RemoveTop ();
		PageBattle.obj.GameOver(true);
	}
}

/// <summary>
/// Reveal popup for a pet, set by SetPet, or for the queued equipment in Info.listItemGet, set by
/// SetItem; Awake publishes the instance through the static obj.
/// </summary>
public class PopupPetSummon : UIPage {
	public static PopupPetSummon obj = null;
	public RectTransform rtTitle = null;
	public Image[] imgPet = null;
	public Image imgGet = null;
	public Image imgClass = null;
	public Text textGet = null;
	public Text textConfirm = null;
	public Text textClass = null;
	public Text textMore = null;
	public Text textUpgraded = null;
	public Text[] textItemDesc = null;
	public Canvas upper = null;
	public ParticleSystemRenderer[] pRender = null;
	public ParticleSystemRenderer[] pRender2 = null;
	public GameObject goNew = null;
	public GameObject goPaticle = null;
	public GameObject goConfirm = null;
	public GameObject goMain = null;
	public ParticleElt psSummon = null;
	private bool bShow = false;

	private short sID = 0;
	private long uid = -1;

	protected override void Awake()
	{
		base.Awake();

		obj = this;
		textConfirm.text = BData.GetString("UI0005");
	}

	/// <summary>
	/// Sorting orders layer the effects around the upper canvas: pRender at canvas+1, upper at +2
	/// and pRender2 at +3. Grade 2 maps to S, 1 to A and anything else to B. Level 1 counts as new;
	/// otherwise the previous level is shown, for example nLevel 3 gives "(Lv.2&gt;Lv.3)".
	/// </summary>
	public void SetPet(short _sID)
	{
		pRender [0].sortingOrder = pRender [1].sortingOrder = canvas.sortingOrder+1;
		foreach (var pr in pRender2)
			pr.sortingOrder = canvas.sortingOrder+3;
		upper.sortingOrder = canvas.sortingOrder+2;
		sID = _sID;

		CALMENO.PetData data = BData.GetPet(sID);
		CALMENO.PlayerPetData pData = Info.GetPlayerPet(sID);
		goNew.SetActive(pData.nLevel == 1);
		textGet.text = BData.GetString ("UI0086").Replace("[Class]", data.byGrade == 2 ? "S" : data.byGrade == 1 ? "A" : "B").Replace("[Name]", BData.GetString (data.strName));
		imgPet[0].sprite = imgPet[1].sprite = RSMgr.GetSprite (data.strSprite);
		if (pData.nLevel > 1) {
			textUpgraded.text = BData.GetString ("UI0173").Replace ("[Name]", BData.GetString (data.strName));
			textUpgraded.text += "\n(Lv." + (pData.nLevel - 1).ToString () + ">Lv." + pData.nLevel.ToString () + ")";
		} else textUpgraded.text = BData.GetString ("UI0174").Replace("[Name]", BData.GetString (data.strName));
		textClass.text = data.byGrade == 2 ? "S" : data.byGrade == 1 ? "A" : "B";
		imgClass.color = data.byGrade == 2 ? Color.cyan : data.byGrade == 1 ? new Color(0.12f,1f,0) : new Color(0.6f,0,1f);
		textMore.transform.parent.gameObject.SetActive(false);
		textItemDesc [0].gameObject.SetActive (false);
		textUpgraded.gameObject.SetActive (true);

		StartCoroutine (StartShow());
	}

	/// <summary>
	/// The grade mapping adds a gray C case. Runs before the current entry leaves the queue, so
	/// Count includes it: with 3 queued the label reads "+2", and with 1 it is hidden.
	/// GetEquipDiffDesc must return at least two strings.
	/// </summary>
	private void RefreshItem(long uid, bool bFirst)
	{
		textItemDesc [0].gameObject.SetActive (true);
		textUpgraded.gameObject.SetActive (false);
		pRender [0].sortingOrder = pRender [1].sortingOrder = canvas.sortingOrder+1;
		foreach (var pr in pRender2)
			pr.sortingOrder = canvas.sortingOrder+3;
		upper.sortingOrder = canvas.sortingOrder+2;
		this.uid = uid;

		CALMENO.PlayerEquipData pData = Info.GetPlayerItem(uid);
		CALMENO.EquipData data = BData.GetEquip ((short)pData.sID);
		goNew.SetActive (pData.bNew);
		// Forces both images to 512 by 512 for equipment sprites.
		imgPet[0].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 512);
		imgPet[1].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 512);
		imgPet[0].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 512);
		imgPet[1].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 512);
		string strClass = (byte)pData.byGrade == (int)CALMENO.ItemGrade.S ? "S" : (byte)pData.byGrade == (int)CALMENO.ItemGrade.A ? "A" : (byte)pData.byGrade == (int)CALMENO.ItemGrade.B ? "B" : "C";
		textGet.text = BData.GetString ("UI0086").Replace("[Class]", strClass).Replace("[Name]", BData.GetString (data.strName));
		imgPet[0].sprite = imgPet[1].sprite = RSMgr.GetSprite (data.strSprite);
		textClass.text = strClass;
		imgClass.color = (byte)pData.byGrade == (int)CALMENO.ItemGrade.S ? Color.cyan : (byte)pData.byGrade == (int)CALMENO.ItemGrade.A ? new Color(0.12f,1f,0) : (byte)pData.byGrade == (int)CALMENO.ItemGrade.B ? new Color(0.6f,0,1f) : new Color(0.4f,0.4f,0.4f);
		textMore.transform.parent.gameObject.SetActive(Info.listItemGet.Count-1>0);
		textMore.text = "+" + (Info.listItemGet.Count-1).ToString();

		string[] desc = Info.GetEquipDiffDesc(uid);
		textItemDesc [0].text = desc [0];
		textItemDesc [1].text = desc [1];

		Info.PlaySound ("Congr");
		if (bFirst ) StartCoroutine (StartShow ());
	}

	/// <summary>
	/// Shows the head of the queue and then removes it, or closes the popup once the queue is
	/// empty; since Close calls this, each Close moves on to the next item.
	/// </summary>
	public void SetItem(bool bFirst = false)
	{
		if (Info.listItemGet.Count <= 0) UIMgr.RemoveTop ();
		else {
			RefreshItem (Info.listItemGet [0], bFirst);
			Info.listItemGet.Remove (Info.listItemGet [0]);
		}
	}

	protected override void Update()
	{
		base.Update();
		
		// Escape is ignored until StartShow has finished its reveal.
		if (Input.GetKeyDown (KeyCode.Escape) && UIMgr.focused == this && bShow)
		{
			Close ();
		}
	}

	/// <summary>
	/// Hides the main content for 0.9 s while the summon particle plays; bShow stays false for that
	/// time, which blocks Escape.
	/// </summary>
	IEnumerator StartShow()
	{
		bShow = false;
		psSummon.Play ();
		goMain.SetActive (false);
		yield return new WaitForSeconds (0.9f);
		Info.PlaySound ("Congr");
		bShow = true;
		goMain.SetActive (true);
	}

	public void Close()
	{
		PageMain.obj.PlaySound ("Button_A"); 
		SetItem ();
	}
}

/// <summary>
/// Death popup: ShowRevive starts a 6 s decision countdown, which ends in GameOver(true) on timeout
/// or Escape; choosing a revive starts a 3.5 s countdown that ends in
/// PageBattle.OnRevive(bSpecial).
/// </summary>
public class PopupRevive : UIPage {
	public static PopupRevive obj = null;
	public Text textCount;
	public Text textRevive;
	public Text textReviveItem;
	public Text textSpecial;
	public Text textCash;
	public Text textDead;
	public Image imgBG;
	public GameObject goRevive;
	public Text textReviveCount;
	public Button[] btnRevive;
	private float fTime = 0.0f;
	private bool bCount = false;
	private bool bReadyRevive = false;
	private bool bSpecial = false;

	protected override void Awake()
	{
		base.Awake();
		
		obj = this;
		textRevive.text = BData.GetString ("UI0098");
		textSpecial.text = BData.GetString ("UI0111");
		textCash.text = BData.GetString ("UI0187");
		// The count is clamped at zero for display; each revive button is enabled only when its
		// cost can be paid: an item, an available ad, or at least 3 cash.
		int iReviveItem = Mathf.Max(0, Info.GetStartItem(CALMENO.StartItem.eRevive));
		textReviveItem.text = iReviveItem.ToString();
		fTime = 0.0f;
		// Shows 6 before the decision countdown has started.
		textCount.text = (6-fTime).ToString("#0");
		bCount = false;
		goRevive.SetActive (false);
		imgBG.CrossFadeColor (new Color(0,0,0,0.78f), 1.0f, true, true);
		textReviveCount.text = string.Empty;
		btnRevive [0].interactable = Info.GetStartItem (CALMENO.StartItem.eRevive) > 0;
		btnRevive [1].interactable = Info.CanAds ();
		btnRevive [2].interactable = (int)Info.save.nCash >= 3;
	}

	protected override void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && UIMgr.focused == this && bCount) {
			UIMgr.RemoveTop ();
			PageBattle.obj.GameOver(true);
			return;
		}

		// fTime counts up and the label shows 6 - fTime, so after 2.3 s it shows 3.7 formatted as
		// a whole number.
		if (bCount) {
			fTime += Time.deltaTime;
			textCount.text = (6-fTime).ToString("#0");
			if (fTime >= 6) {
				UIMgr.RemoveTop ();
				PageBattle.obj.GameOver(true);
			}
		}
		// Shares fTime with the decision timer; StartRevive resets it to zero, so this countdown
		// starts from zero.
		if (bReadyRevive) {
			fTime += Time.deltaTime;
			textReviveCount.text = (3.5-fTime).ToString("#0");
			if (fTime >= 3.5) {
				UIMgr.RemoveTop ();
				PageBattle.obj.OnRevive (bSpecial);
			}
		}
	}

	public void ShowRevive()
	{
		bCount = true;
		goRevive.SetActive (true);
	}

	/// <summary>
	/// Item revive; it does nothing when no revive item is left and passes false as the special
	/// flag.
	/// </summary>
	public void OnRevive()
	{
		if (Info.GetStartItem (CALMENO.StartItem.eRevive) <= 0)
			return;
		
		Info.PlaySound ("Button_A");
		StartRevive (false);
	}

	/// <summary>
	/// Only stops the decision countdown and requests the ad; nothing here starts the revive
	/// countdown.
	/// </summary>
	public void OnSpecial()
	{
		bCount = false;
		UIMgr.single.ShowAd (CALMENO.Ads.eRevive);
	}

	/// <summary>
	/// Checks the 3-cash cost again, then deducts it and saves before starting a special revive.
	/// </summary>
	public void OnCashRevive()
	{
		if ((int)Info.save.nCash < 3) {
			return;
		}

		Info.PlaySound ("Cash");
		Info.save.nCash -= 3;
		SaveManager.Save ();

		StartRevive (true);
	}

	/// <summary>
	/// Ends the decision countdown, starts the 3.5 s revive timer from zero and fades the
	/// background to clear over 3 s.
	/// </summary>
	public void StartRevive(bool bSp)
	{
		bCount = false;
		bReadyRevive = true;
		bSpecial = bSp;
		goRevive.SetActive (false);
		textDead.text = string.Empty;
		fTime = 0;
		imgBG.CrossFadeColor (new Color(0,0,0,0), 3.0f, true, true);
	}
}

/// <summary>
/// Tutorial page that shows one goPage entry per phase from a start to an end phase, inclusive;
/// textDesc needs ten entries and textItemDesc seven.
/// </summary>
public class PopupTutorial : UIPage {
	public static PopupTutorial obj = null;
	public Text textTitle = null;
	public Text[] textDesc = null;
	public Text textButton = null;
	public Text textPush = null;
	public Text[] textItemDesc = null;
	public Text textCount = null;
	public Image imgBG = null;
	public GameObject[] goPage = null;
	public GameObject goBtn = null;

	private int nPhase = 0;
	private int nEndPhase = 0;
	private float fTime = 0.0f;

	protected override void Awake()
	{
		base.Awake();
		
		obj = this;
		textTitle.text = BData.GetString ("UI0139");
		textDesc [0].text = BData.GetString ("UI0140");
		textDesc [1].text = BData.GetString ("UI0141");
		textDesc [2].text = BData.GetString ("UI0142");
		textDesc [3].text = BData.GetString ("UI0143");
		textDesc [4].text = BData.GetString ("UI0193");
		textDesc [5].text = BData.GetString ("UI0194");
		textDesc [6].text = BData.GetString ("UI0195");
		textDesc [7].text = BData.GetString ("UI0196");
		textDesc [8].text = BData.GetString ("UI0197");
		textDesc [9].text = BData.GetString ("UI0198");
		textButton.text = BData.GetString ("UI0155");
		textPush.text = BData.GetString ("UI0156");
		for (int i = 0; i < goPage.Length; i++) goPage [i].SetActive (false);
		textItemDesc [0].text = BData.GetString ("UI0158");
		textItemDesc [1].text = BData.GetString ("UI0159");
		textItemDesc [2].text = BData.GetString ("UI0160");
		textItemDesc [3].text = BData.GetString ("UI0161");
		textItemDesc [4].text = BData.GetString ("UI0162");
		textItemDesc [5].text = BData.GetString ("UI0163");
		textItemDesc [6].text = BData.GetString ("UI0164");
		textCount.text = string.Empty;
	}

	/// <summary>
	/// Called by the caller after AddPage; SetPhase(0, 4) shows pages 0 through 4, five steps in
	/// all.
	/// </summary>
	public void SetPhase(int nStart, int nEnd)
	{
		nPhase = nStart;
		nEndPhase = nEnd;
		RefreshPage ();
	}

	private void RefreshPage()
	{
		for (int i = 0; i < goPage.Length; i++)
			goPage [i].SetActive (i == nPhase);
		// The last phase switches the button label to the closing string.
		textButton.text = BData.GetString (nPhase == nEndPhase ? "UI0005" : "UI0155");
		goBtn.SetActive (true);
	}

	protected override void Update()
	{
		// Escape acts as Next only while the button is visible, so it is ignored during the resume
		// countdown.
		if (Input.GetKeyDown (KeyCode.Escape) && UIMgr.focused == this && goBtn.activeInHierarchy) {
			Next ();
		}
	}

	public void Next()
	{
		Info.PlaySound ("Button_C");
		nPhase++;
		// With nEndPhase 4, the Next press that takes nPhase from 4 to 5 ends the tutorial.
		if (nPhase > nEndPhase) {
			if(PageBattle.obj != null) StartCoroutine (ResumeBattle());
			else UIMgr.RemoveTop ();
		} else {
			RefreshPage ();
		}
	}

	/// <summary>
	/// Runs once per frame: hides the content, fades the background over 3 s and counts 3.5 s
	/// before removing the popup and unpausing the battle.
	/// </summary>
	IEnumerator ResumeBattle()
	{
		for (int i = 0; i < goPage.Length; i++)
			goPage [i].SetActive (false);
		goBtn.SetActive (false);
		textTitle.text = string.Empty;
		imgBG.CrossFadeColor (new Color(0,0,0,0), 3.0f, true, true);
		fTime = 0.0f;
		while (true) {
			fTime += Time.deltaTime;
			textCount.text = (3.5-fTime).ToString("#0");
			if (fTime >= 3.5) {
				UIMgr.RemoveTop ();
				PageBattle.obj.OnPause (false);
				yield break;
			}
			yield return null;
		}
	}
}
