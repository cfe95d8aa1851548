/*
 * Level-up reward popup: SetLevelUp shows the level, raises the particle and upper canvas sorting
 * above this popup, and offers the ad button only when ads are available. ClickNormal grants 3
 * cash, advances nLastRewardedLevel, saves, closes and asks the main page to check for another
 * pending level-up.
 */
using System.Text;
using UnityEngine;
using CALMENO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class PopupLevelUp: UIPage
{
	public Text textLevel;
	public Text textDesc;
	public Text textBtnA;
	public Text textBtnB;
	public GameObject goBtnA;
	public GameObject goBtnB;
	public Canvas upper;

	public ParticleSystemRenderer[] Light;
	protected override void Awake()
	{
		base.Awake();
		textDesc.text = BData.GetString("UI0112");
		textBtnA.text = BData.GetString("UI0113");
		textBtnB.text = BData.GetString("UI0114");

	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIMgr.focused != this)
				return;

			UIMgr.RemoveTop();
		}
	}

	public void SetLevelUp(int nLevel)
	{
		Info.PlaySound("Congr");
		// Expects at least two entries in Light.
		Light[0].sortingOrder = Light[1].sortingOrder = canvas.sortingOrder + 2;
		upper.sortingOrder = canvas.sortingOrder + 3;
		goBtnA.SetActive(Info.CanAds());
		goBtnB.SetActive(true);

		textLevel.text = nLevel.ToString();
	}

	public void ClickSpecial()
	{
		UIMgr.single.ShowAd(Ads.eLvUpCash);
	}

	public void ClickNormal()
	{
		// Advancing the rewarded level before CheckLevelUp stops the same level from being offered
		// again.
		Info.save.nLastRewardedLevel++;
		PageMain.obj.nCash += 3;
		SaveManager.Save();
		UIMgr.RemoveTop();
		Info.PlaySound("Cash");
		PageMain.obj.CheckLevelUp();
	}
}
