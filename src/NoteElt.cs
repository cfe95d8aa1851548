/*
 * Shows a rhythm note as two images that slide in from both sides toward the centre, in step with
 * the battle's beat timer. SetNote resets the note's flags and starts the UpdateNote coroutine.
 * Each frame, the coroutine turns beats elapsed plus the current beat fraction into fPos and moves
 * the images. When fPos passes nMax + Info.NOTE_MISS, it reports PageBattle.obj.MissNote and
 * stops. RefreshColor picks the colour and sprite from the flags set by callers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class NoteElt : MonoBehaviour
{
	public Image[] imgNote;
	
	private float fSpd;
	
	[HideInInspector]
	public float fPos;
	
	[HideInInspector]
	public bool bGold;
	
	[HideInInspector]
	public bool bAttack;
	
	[HideInInspector]
	public bool bCounter;
	
	[HideInInspector]
	public bool bPerfect;
	
	[HideInInspector]
	public bool bConfuse;
	
	private float fLast;
	
	private int nTick;
	
	private bool bTick = false;
	
	private Coroutine cr;
	
	public GameObject[] goProj;
	
	[HideInInspector]
	public short sSp = -1;

	public GameObject goSpL;
	
	public GameObject goSpR;
	
	public Image[] imgSp;
	
	public GameObject[] goArrowsL;
	
	public GameObject[] goArrowsR;
	
	public Sprite spSword;
	
	public Sprite spShield;
	
	public Sprite spConfuse;
	
	[HideInInspector]
	public int nSpd = 150;
	
	[HideInInspector]
	public int nMax = 600;
	
	
	public void SetSpecial(short sID, int nPos)
	{
		if (sID < 0)
		{
			goSpL.SetActive(false);
			goSpR.SetActive(false);
		}
		else
		{
			goSpL.SetActive(true);
			goSpR.SetActive(true);
			Sprite sp = Info.GetSpecialSprite((CALMENO.Special)sID);
			imgSp[0].sprite = imgSp[1].sprite = sp;
			// The arrows show the offset: -2 shows both left-pointing arrows, -1 shows one, 0
			// shows none, and 1 and 2 mirror this to the right.
			goArrowsL[0].SetActive(nPos <= -2);
			goArrowsL[1].SetActive(nPos <= -1);
			goArrowsL[2].SetActive(nPos >= 1);
			goArrowsL[3].SetActive(nPos >= 2);
			goArrowsR[0].SetActive(nPos <= -2);
			goArrowsR[1].SetActive(nPos <= -1);
			goArrowsR[2].SetActive(nPos >= 1);
			goArrowsR[3].SetActive(nPos >= 2);
		}
	}
	
	public void SetProjectile(bool bProj)
	{
		goProj[0].SetActive(bProj);
		goProj[1].SetActive(bProj);
	}
	
	public void SetNote(bool bEnable, float _fTime = 0, bool _bGold = false, int _nSpd = 150, int _nMax = 600)
	{
		// Stopping any running coroutine first keeps one UpdateNote per note after reuse.
		if (cr != null)
			StopCoroutine(cr);
		
		bTick = false;
		
		if (!bEnable)
		{
			gameObject.SetActive(false);
			return;
		}
		nSpd = _nSpd;
		nMax = _nMax;
		bGold = _bGold;
		bAttack = false;
		bCounter = false;
		bPerfect = false;
		SetProjectile(false);
		SetSpecial (-1, 0);
		nTick = 0;
		fLast = 0;
		fPos = 0;
		bTick = true;
		RefreshColor();
		cr = StartCoroutine(UpdateNote());
		// Places the images at the edges right away instead of waiting for the first coroutine
		// frame.
		RefreshPos();
	}
	
	public void RefreshColor()
	{
		// Colour priority is gold, then confuse, then attack, then counter, then the default cyan.
		Color col = bGold ? Color.yellow : bConfuse ? Color.white : (bAttack ? Color.red : (bCounter ? Color.magenta : Color.cyan));
		imgNote[1].color = imgNote[0].color = col;
		imgNote[1].sprite = imgNote[0].sprite = bConfuse ? spConfuse : (bAttack ? spShield : spSword);
	}
	
	private IEnumerator UpdateNote()
	{
		if (!bTick)
			yield break;
		
		float fNow = 0;
		while (bTick && gameObject.activeSelf)
		{
			fNow = 1f - PageBattle.obj.rhythmTool.BeatTimer();
			// The beat fraction drops when a new beat starts, so a fall from fLast counts one
			// beat.
			if (fLast > fNow)
			{
				nTick++;
			}
			fLast = fNow;
			// With nSpd 150 and nMax 600, fPos reaches 600 after four beats, when both images meet
			// at the centre.
			fPos = nSpd * (nTick + fNow);
			if (fPos > nMax + Info.NOTE_MISS)
			{
				PageBattle.obj.MissNote(this);
				bTick = false;
				yield break;
			}
			
			RefreshPos();
			yield return null;
		}
	}
	
	private void RefreshPos()
	{
		// The two images mirror each other, starting at -nMax and +nMax and moving inward by fPos.
		imgNote[0].rectTransform.anchoredPosition = new Vector2(-nMax + fPos, 0);
		imgNote[1].rectTransform.anchoredPosition = new Vector2(nMax - fPos, 0);
	}
}
