/*
 * Shows three daily quest slots with their progress, reward and claim state, and pays a slot's
 * reward once its target is met. Rewards and completion flags are read from ObscuredPrefs under
 * keys built from the slot number; progress and targets come from Info. Refresh redraws every slot
 * and PageMain's alarm. GetReward checks the slot, pays, marks it complete, saves and redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupDaily : UIPage {
    public static PopupDaily single = null;
    public Text textTitle;
    public Text textDesc1;
    public Text textDesc2;
    public Text textClose;    
    
    public Text[] textQuestTitle;
    public Text[] textQuestProg;
    public Text[] textQuestReward;
    public Text[] textQuestComp;
    public Text[] textQuestGet;

    public Button[] btnGetReward;
    public GameObject[] goQuestComplete;
    public GameObject[] goQuestGetReward;

    public Image[] imgQuestFill;
    public Button btnRefresh;
    
    protected override void Awake()
    {
        base.Awake();
        // Static reference to the most recent instance, set in Awake.
        single = this;
        textTitle.text = BData.GetString("UI0144");
        textDesc1.text = BData.GetString("UI0145");
        textDesc2.text = BData.GetString("UI0146");
        textClose.text = BData.GetString("UI0126");
        for (int i = 0; i < 3; i++)
        {
            textQuestComp[i].text = BData.GetString("UI0080");
            textQuestGet[i].text = BData.GetString("UI0079");
        }

        Refresh();

    }

    protected override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && focused == this)
            Close();
    }

    public void Refresh()
    {
        // Opening or redrawing the popup clears the DailyChanged flag.
        ObscuredPrefs.SetInt("DailyChanged", 0);
        // The ad refresh button works only while DailyADRefresh is still 0.
        btnRefresh.interactable = ObscuredPrefs.GetInt("DailyADRefresh", 0) == 0;
        for (int i = 0; i < 3; i++)
        {
            short sIndex = Info.GetDailyIndex(i);
            CALMENO.DailyData dd = BData.GetDaily(sIndex);
            int nReward = ObscuredPrefs.GetInt("Daily" + i.ToString() + "Reward", 0);

            int nProg = Info.GetDailyProg(i);
            int nNum = Info.GetDailyNum(i);
            bool bComp = Info.GetDailyComplete(i);
            // A slot can be claimed when it is not yet claimed and progress has reached the
            // target. At 4 of 5 the button stays off with a fill of 0.8; at 5 of 5 it turns on.
            bool bActive = !bComp && !(nProg < nNum);

            textQuestTitle[i].text = BData.GetString(dd.strDesc).Replace("[Num]", nNum.ToString());
            textQuestProg[i].text = nProg.ToString() + " / " + nNum.ToString();
            textQuestReward[i].text = nReward.ToString();
            imgQuestFill[i].fillAmount =  Mathf.Clamp((float)nProg / (float)nNum, 0f,1f);
            
            btnGetReward[i].interactable = bActive;
            goQuestGetReward[i].SetActive(!bComp);
            goQuestComplete[i].SetActive(bComp);
        }
        // Skipped when PageMain.obj is null.
        if (PageMain.obj != null)
            PageMain.obj.RefreshAlarm();
    }

    public void GetReward(int nSlot)
    {
        // These guards repeat the button's own checks, so a press on a stale button cannot pay
        // twice or pay early.
        if (Info.GetDailyComplete(nSlot))
            return;

        if (Info.GetDailyNum(nSlot) > Info.GetDailyProg(nSlot))
            return;

        Info.PlaySound("Archive");

        // The cash is added to Info.save directly, and PageMain is refreshed after saving.
        Info.save.nCash += ObscuredPrefs.GetInt("Daily" + nSlot.ToString() + "Reward", 0);

        ObscuredPrefs.SetInt("Daily" + nSlot.ToString() + "Complete", 1);
        SaveManager.Save();
        if (PageMain.obj != null)
        {
            PageMain.obj.Refresh();
            PageMain.obj.RefreshAlarm();
        }
        Refresh();
        
    }

    public void Close()
    {
        UIMgr.RemoveTop();
    }

    public void AdRefresh()
    {
        // When ads are available, this asks a yes/no question under the AdsDailyRefresh key;
        // otherwise it shows a plain message.
        if(Info.CanAds())
        UIMgr.GetMsg().SetYesNo("AdsDailyRefresh", BData.GetString("UI0147"), BData.GetString("UI0148"), BData.GetString("UI0149"));
        else
            UIMgr.GetMsg().SetMsg(BData.GetString("UI0150"));
    }
}
