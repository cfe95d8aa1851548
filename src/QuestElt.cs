/*
 * Shows one quest chain of a given type. Refresh finds the player's current step, measures
 * progress against its target from saved stats or Info counters, and switches the gauge, reward,
 * claim and done widgets. Click pays the step's gold and cash through the main page once the
 * target is met, records the quest id so the next Refresh moves on to the following step, and then
 * saves.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

using System.Collections.Generic;

public class QuestElt : MonoBehaviour {
	public Text textTitle;
	public Text textDesc;

	public Text textGuage;

	public Text textCash, textGold;
	public Text textGet, textComplete;

	public Image imgFill;
	public GameObject goGuage, goReward;
	public GameObject goGet, goComplete;
	
	/// <summary>
	/// eType picks both the quest chain from BData and the counter GetProgress reads.
	/// </summary>
	public Quest eType;

	[HideInInspector]
	public byte byStep;
	[HideInInspector]
	public bool bReady, bComplete;

	/// <summary>
	/// Id of the step being shown; it stays 0 after the search when every step is already claimed.
	/// </summary>
	private short sID;
	
	void Awake () {
		textGet.text = BData.GetString ("UI0079");
		textComplete.text = BData.GetString ("UI0080");

		bReady = false;

		Refresh ();
	}

	public void Refresh () { 
		//가져온 퀘스트 종류별 실행조건
		bReady = false;

		sID = 0;
		// Takes the first id in the type's list that is not in listQuest, so steps are unlocked
		// one at a time in list order.
		List<short> quests = new List<short> (BData.GetQuestType (eType));
		for (int i = 0; i < quests.Count; i++) {
			if (!Info.save.listQuest.Contains (quests [i])) {
				sID = quests [i];
				break;
			}
		}

		bComplete = false;
		// With every step claimed, the last one stays on screen as completed and can never be
		// ready again.
		if (sID == 0) {
			sID = quests [quests.Count - 1];

			bComplete = true;
			bReady = false;
		}

		QuestData data = BData.GetQuest (sID);

		int nProgress = GetProgress (eType);
		// Example: progress 30 with nNeed 50 gives 0.6 and shows the gauge, while progress 80
		// clamps to 1 and shows the claim button.
		float fGuage = Mathf.Clamp((float)nProgress / data.nNeed, 0, 1);

		if(fGuage >=1 && !bComplete)
			bReady = true;

		imgFill.fillAmount = fGuage;

		byStep = data.byStep;
		
		textGuage.text = nProgress.ToString () + " / " + data.nNeed.ToString ();
		goReward.SetActive(!bComplete);
		goGet.SetActive (!bComplete && fGuage >= 1);
		goGuage.SetActive (!bComplete && fGuage < 1);
		goComplete.SetActive (bComplete);

		textGold.text = data.nGold.ToString();
		textCash.text = data.nCash.ToString();
		textTitle.text = BData.GetString (data.strName) + Info.strStep [data.byStep];
		textDesc.text = BData.GetString (data.strDesc).Replace ("[Num]", data.nNeed.ToString ());
	}

	/// <summary>
	/// Returns the running count that matches the quest type, taken from saved stats or from Info
	/// counters; any unlisted type gives 0.
	/// </summary>
	private int GetProgress (Quest _eType) {
		switch (eType) {
		case Quest.eMonster:
			return Info.save.stat.nMon;

		case Quest.eBoss:
			return Info.save.stat.nBoss;

		case Quest.eGame:
			return Info.save.stat.nGame;

		case Quest.eGold:
			return Info.save.stat.nGold;

		case Quest.ePerfect:
			return Info.save.stat.nAdj[(int)Adjust.ePerfect];

		case Quest.eMaxPerfect:
			return Info.save.stat.nMaxPerfect;

		case Quest.eSpecial:
			return Info.save.stat.nSpecial;

		case Quest.eMaxCombo:
			return Info.save.stat.nMaxCombo;

		case Quest.eCountChar:
			return Info.nCountChar;

		case Quest.eCountItem:
			return Info.nCountItem;

		case Quest.eCountPet:
			return Info.nCountPet;

		case Quest.eMaxLvItem:
			return Info.nCountMaxItem;

		case Quest.eMaxLvChar:
			return Info.nCountMaxChar;

		case Quest.eMaxLvPet:
			return Info.nCountMaxPet;

		case Quest.eLevel:
			return Info.nLevel;

		case Quest.eAttack:
			return Info.save.stat.nAtk;

		case Quest.eBlock:
			return Info.save.stat.nDef;

		case Quest.eMove:
			return Info.save.stat.nMove;

		case Quest.eStage:
			return Info.save.stat.nMaxStage;
		}
		return 0;
	}

	public void Click () {
		// Progress is checked again here instead of relying on which button is shown, so a click
		// below the target does nothing.
		QuestData data = BData.GetQuest (sID);

		//지금 퀘스트리스트 안에 sID가 있으면 작동 하지마라!
		if (GetProgress(eType) < data.nNeed)
			return;
		
		// A step that is already in listQuest pays nothing a second time.
		for(int i=0;i<Info.save.listQuest.Count;i++)
		{
			if (Info.save.listQuest [i] == sID){
				return;
			}
		}
		
		PageMain.obj.PlaySound("Archive");
		
		// Adding the id marks the step as claimed, ReallocQuest rebuilds the quest views so the
		// next step shows, and Save writes the result.
		Info.save.listQuest.Add(sID);
		PageMain.obj.nGold += data.nGold;
		PageMain.obj.nCash += data.nCash;
		PageMain.obj.RefreshAlarm ();

		PageMain.obj.ReallocQuest ();
		
		SaveManager.Save();
	}
}
