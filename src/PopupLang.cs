/*
 * Language picker: SelectLang stores the choice in the save and Refresh highlights it and shows
 * the confirm button. Confirm saves, then reloads Main when the main page exists or just closes
 * the popup.
 */
using System.Text;
using UnityEngine;
using CALMENO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class PopupLang : UIPage
{
	public Image[] imgLang;
	public Text textButton;
	public GameObject goButton;

	protected override void Awake()
	{
		base.Awake();
		Refresh();
	}

	protected override void Update()
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (UIMgr.focused != this)
				return;

			// Escape only confirms once a language has been chosen.
			if(Info.save.bLang)
				Confirm();
		}
	}

	public void Refresh()
	{
		for(int i = 0; i < imgLang.Length; i++)
			BUtil.Alpha(imgLang[i], (int)Info.save.sLang == i && Info.save.bLang ? 1f : 0f);

		goButton.SetActive(Info.save.bLang);
		textButton.text = BData.GetString("UI0005");
	}

	public void SelectLang(int nLang)
	{
		Info.save.sLang = (short)nLang;
		Info.save.bLang = true;
		Refresh();
	}

	public void Confirm()
	{
		SaveManager.Save();

		if(PageMain.obj != null)
		{
			// Reloading Main lets the new language apply across the main page.
			SceneManager.LoadScene("Main");
		}
		else
		{
			UIMgr.RemoveTop();
		}
	}
}
