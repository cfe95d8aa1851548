/*
 * Runs an enemy that advances toward the player and then fights in a three-state machine.
 * SetCharacter loads the monster's skills, sets its power, resets cooldown and pattern counters,
 * and starts it in eMoving. While moving, NextTurn uses the base lane movement. When a move ends
 * at full distance, OnMoveEndCallBack switches to eBattle. After that, each NextTurn advances one
 * cooldown per skill slot and fires skills through PageBattle.obj.UseSkill. GetAllCool,
 * ReadyCounter and CalcDanger read the same counters, which are kept parallel to listGuage by
 * index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Monster : Unit
{
	public enum State
	{
		eMoving,
		eBattle,
		eDead
	}
	
	public GameObject goSkill;
	
	public GameObject goGuage;
	
	public SkillGauge[] listGuage;
	
	public Image imgTarget;
	
	private bool bTargeted = false;
	
	public State eState;
	
	/// <summary>
	/// Counters grow per battle turn; the list has one entry per skill in the loaded monster,
	/// matching listGuage indices.
	/// </summary>
	private List<int> listCool = new List<int>();
	
	/// <summary>
	/// Index of the next pattern to pass to UseSkill for each skill slot; it wraps at the skill's
	/// pattern count.
	/// </summary>
	private List<int> listPattern = new List<int>();

	protected override void Awake()
	{
		base.Awake();
		fDist = 0;
	}
	
	public override void InitPosition()
	{
		fDist = 0;
		fMaxDist = Info.DIST_MONSTER;
		fDistFactor = 1f / fMaxDist;
		float y = 180, x = 0;
		// Side lanes begin at x ±135 and end at (±270, 200); the centre lane goes from (0, 450) to
		// (0, 180).
		v2Start = new Vector2(0, 450);
		switch (ePos)
		{
		case CALMENO.Position.eLeft:
			v2Start.x = -135;
			x = -270;
			y = 200;
			break;
		case CALMENO.Position.eRight:
			v2Start.x = 135;
			x = 270;
			y = 200;
			break;
		}
		v2End = new Vector2(x, y);
		rt.anchoredPosition = v2Start;
		rt.localScale = Vector3.one * 0.3f;
	}
	
	public void SetTarget(bool bEnable)
	{
		// Visibility is set on every call, but the zoom-in and spin play only when targeting turns
		// on.
		imgTarget.enabled = bEnable;
		if (bTargeted == bEnable)
			return;
		
		bTargeted = bEnable;
		if (bEnable)
		{
			imgTarget.rectTransform.localScale = Vector3.one * 5f;
			imgTarget.rectTransform.localRotation = Quaternion.identity;
			LeanTween.cancel(imgTarget.gameObject);
			LeanTween.scale(imgTarget.rectTransform, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutBack);
			LeanTween.rotate(imgTarget.rectTransform, 360f, 5f).setDelay(0.4f).setLoopType(LeanTweenType.clamp).setLoopCount(99);
		}
	}
	
	public override void SetCharacter(short _sID, bool _bBoss, int nInfi)
	{
		base.SetCharacter(_sID, _bBoss, nInfi);
		listCool.Clear();
		listPattern.Clear();
		var mon = BData.GetMonster(_sID);
		for (int i = 0; i < mon.sSkill.Length; i++)
		{
			listGuage[i].SetSkill(mon.sSkill[i]);
			listCool.Add(0);
			listPattern.Add(0);
		}
		// Power grows by 2 per nInfi step, so nPower 10 with nInfi 5 gives 20.
		fPow = mon.nPower + (nInfi * 2);
		fDist = 0;
		bFight = false;
		SetTarget(false);
		InitPosition();
		SetState(State.eMoving);
		LeanTween.cancel(this.gameObject);
		LeanTween.cancel(imgChar.gameObject);
		RefreshDist();
	}
	
	public override void SetDamage(float fDmg, bool bColor = true, bool bFX = true)
	{
		if (fDmg > 0 && eState == State.eMoving)
		{
			goGuage.SetActive(true);
		}
		base.SetDamage(fDmg, bColor, bFX);
	}
	
	public override void Dead()
	{
		SetState(State.eDead);
		base.Dead();
	}
	
	private void SetState(State _state)
	{
		eState = _state;
		switch (eState)
		{
		case State.eMoving :
			goSkill.SetActive(false);
			goGuage.SetActive(false);
			break;
		case State.eBattle :
			this.bFight = true;
			goSkill.SetActive(true);
			goGuage.SetActive(true);
			break;
		case State.eDead :
			goSkill.SetActive(false);
			goGuage.SetActive(false);
			break;
		}
	}

	public override void NextTurn(float fMove, bool bFreeze = false)
	{
		switch (eState)
		{
		case State.eMoving :
			base.NextTurn(fMove);
			break;
		case State.eBattle :
			for (int i = 0; i < listCool.Count; i++)
			{
				if (bFreeze)
					continue;
				
				if (listGuage[i].info == null)
					continue;
				
				// Counter skills pause their cooldown while a different monster is the current
				// target.
				if (PageBattle.obj.Target != null && PageBattle.obj.Target != this && listGuage[i].info.eType == CALMENO.PatternType.eCounter)
					continue;
				
				listCool[i]++;
				// A skill fires when its count exceeds nCool, so nCool 3 fires on the fourth
				// battle turn, then resets to 0.
				if (listCool[i] > listGuage[i].info.nCool)
				{
					listCool[i] = 0;
					PageBattle.obj.UseSkill(this, listGuage[i].info.sID, listPattern[i]++);
				}
				// After a use, the pattern index wraps back to 0 once it reaches the skill's
				// strPattern length.
				if (listPattern[i] >= BData.GetSkill(listGuage[i].info.sID).strPattern.Length)
				{
					listPattern[i] = 0;
				}
				listGuage[i].RefreshGauge(listCool[i]);
			}
			break;
			
		case State.eDead :
			break;
		}
	}
	
	public int GetAllCool()
	{
		int nRet = 0;
		for (int i = 0; i < listCool.Count; i++)
		{
			nRet += listCool[i];
		}
		return nRet;
	}
	
	public void ResetCool()
	{
		for (int i = 0; i < listCool.Count; i++)
		{
			if (listGuage[i].info == null)
				continue;
			listCool[i] = 0;
			listGuage[i].RefreshGauge(listCool[i]);
		}
	}
	
	public bool ReadyCounter()
	{
		for (int i = 0; i < listCool.Count; i++)
		{
			if (listGuage[i].info == null)
				continue;

			if (listGuage[i].info.eType != CALMENO.PatternType.eCounter)
				continue;
			
			// This is true once the count has reached nCool, which means the counter skill fires
			// on its next increment.
			if (listCool[i] < listGuage[i].info.nCool)
				continue;
			
			return true;
		}
		return false;
	}
	
	public List<int> CalcDanger(CALMENO.PatternType eType)
	{
		List<int> ret = new List<int>();
		for (int i = 0; i < listCool.Count; i++)
		{
			if (!listGuage[i].gameObject.activeInHierarchy)
				continue;
			
			if (listGuage[i].info.eType == eType)
			{
				// Returns the turns left per matching active skill; nCool 3 with count 1 adds 2.
				ret.Add(listGuage[i].info.nCool - listCool[i]);
			}
		}
		return ret;
	}
	
	protected override void OnMoveEndCallBack ()
	{
		if (bEndDist)
		{
			return;
		}

		if (fDist == fMaxDist)
		{
			// The state changes before the base call sets bEndDist, so the monster enters battle
			// as it reports arrival.
			SetState(State.eBattle);
		}
		base.OnMoveEndCallBack();
	}
	
	protected override void RefreshDist ()
	{
		base.RefreshDist ();
		float fActualDist = fDist * fDistFactor;
		fActualDist *= fActualDist;
		
		imgChar.rectTransform.anchoredPosition = new Vector2(0, -4);
		// A ping-pong hop whose height grows with the squared progress, so nearer monsters bounce
		// higher, up to 64 units.
		LeanTween.moveY(imgChar.rectTransform, 64 * fActualDist, 0.075f).setEase(LeanTweenType.easeInOutQuint).setLoopPingPong(1);
	}
}
