/*
 * Runs the loading screen. It preloads each clip in listAC through the RhythmTool, one after
 * another, while Google Play Games login is retried in the background, and it moves a progress bar
 * toward the share of clips loaded. Each OnReadyToPlay call queues the next clip and raises the
 * bar's ceiling. Once the bar is full, a language has been chosen, this page has focus, and game
 * data and resources are loaded, a tap loads the save and opens the Main scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class PageStart : UIMgr {
    public Text textLoading;
    public Text textWarning;
	
	public RhythmTool rt;
    public AudioClip[] listAC;
	
    public Image imgFill;

    int nPos;
    bool bComplete;
    float fRate;

    float fGPGS;
    protected override void Awake()
    {
        base.Awake();
        // Loops forever (-1 repeats) between alpha 0 and full over half a second each way, which
        // makes the loading text blink.
        LeanTween.textAlpha(textLoading.rectTransform, 0.0f, 0.5f).setLoopPingPong(-1);

                    Vungle.init ("YOUR_VUNGLE_APP_ID", String.Empty, String.Empty);
                    AdColony.Configure("version:1.0,store:google", "YOUR_ADCOLONY_APP_ID", new String[] { "YOUR_ADCOLONY_ZONE_ID" });

        Info.strADCZoneID = "YOUR_ADCOLONY_ZONE_ID";
    }
	protected override void Start ()
    {
        base.Start();
        GPGSMgr.single.InitializeGPGS();
        AdColony.OnV4VCResult += OnV4VCResult;

        textWarning.text = BData.GetString("UI0157");

        if (listAC.Length > 0)
        {
            textLoading.text = "LOADING";
            // Only the first clip is queued here; OnReadyToPlay queues each later one in order.
            rt.PreLoad(listAC[nPos]);
        }

 
    StartCoroutine(Login());
    }

    void initVungle(){

        Vungle.onAdStartedEvent +=  () => {
            Debug.Log("Ad event is starting!  Pause your game  animation or sound here.");
        };

        Vungle.onAdFinishedEvent +=  (args /* AdFinishedEventArgs */) => {
            Debug.Log("Ad finished - watched time:" + args.TimeWatched + ", total duration:" + args.TotalDuration + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView);
        };

        Vungle.adPlayableEvent +=  (adPlayable) => {
            Debug.Log("Ad's playable state has been changed! Now: " + adPlayable);
        };

        Vungle.onLogEvent +=  (log) => {
            Debug.Log("Log: " + log);
        };
    }

    protected override void Update()
    {
        base.Update();
        float oldRate = fRate;
        // Ceiling for the bar: with 4 clips and 2 ready, nPos / Length is 0.5.
        float newRate = Mathf.Clamp((float)nPos / (float)listAC.Length, 0f, 1f);
        float fixRate = 1;
        // Until login succeeds the bar climbs at 0.35 per second instead of 1, so reaching 0.5
        // takes about 1.43 s rather than 0.5 s.
        if (!GPGSMgr.single.bLogin)
            fixRate = 0.35f;
        fRate = Mathf.Clamp(fRate + (Time.deltaTime * fixRate), 0f, newRate);
        imgFill.fillAmount = fRate;
        // True only on the frame the bar first reaches full, so the language popup is added once.
        if (oldRate < 1f && fRate >= 1f)
        {
            if (!Info.save.bLang)
                UIMgr.AddPage("PopupLang");
        }

        if (imgFill.fillAmount == 1f)
        {
            textLoading.text = "PRESS ANY SCREEN!";
            bComplete = true;
        }
        

        // Input waits on all of the checks below, so a tap before the language popup closes or
        // before data finishes loading does nothing.
        if (!Info.save.bLang) return;
        if (focused != this) return;

 
        if (!BData.bLoaded || !RSMgr.loaded) return;
        if (!bComplete) return;
        

        if (Input.GetMouseButtonDown(0))
        {
            SaveManager.Load();
            SceneManager.LoadScene("Main");
        }
    }

    IEnumerator Login()
    {
        // Makes at most five login attempts, one second apart, and stops early once logged in.
        while(fGPGS < 5.0f && !GPGSMgr.single.bLogin)
        {
            GPGSMgr.single.LoginGPGS();
            yield return new WaitForSeconds(1f);
            fGPGS += 1f;
        }
    }

    public void OnReadyToPlay()
    {
        // Each finished preload advances the index; after the last clip nPos equals Length and the
        // bar may reach 1.
        nPos++;
        if (listAC.Length > nPos)
            rt.PreLoad(listAC[nPos]);
    }
}
