/*
 * A monster unit holding HP and a tinted portrait. SetCharacter loads stats and sprite and resets
 * the tint. SetDamage applies damage or healing, plays the hit particle, a punch shake and a
 * fading tint, and reports death to PageBattle through Dead. RefreshHP mirrors HP into the fill
 * image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CALMENO;
using Spine.Unity;

public class Unit : LineObject
{
	[HideInInspector]
	public long uid;

	public RectTransform rt;
	public RectTransform rtShaker;
	public bool bHero;
	public Image	imgChar;
	public Image imgFill;

	[HideInInspector]	public bool		bBoss;

	[HideInInspector] public float fHP = 10;
	[HideInInspector] public float fMaxHP = 10;
	[HideInInspector] public float fAtk = 1;
	[HideInInspector] public bool bFight = true;

	public ParticleElt psHit;

	Material _mat;
	float fRate;
	Coroutine cr;
	int ShakeID;

	protected virtual void Awake()
	{
		// Each unit gets a new material, so its tint changes do not reach other images.
		imgChar.material = new Material(Shader.Find("2DxFX/Standard/ColorRGB"));
		_mat = imgChar.material;
		_mat.SetFloat("_Alpha", 0.0f);

	}

	public virtual void SetCharacter(short _sID, bool _bBoss, int nInfi)
	{
		MonsterData info = BData.GetMonster(_sID);
		sID = _sID;
		bBoss = _bBoss;

		// Example: base HP 50, nInfi 2 and difficulty 1 give 50 + 2 * 200 = 450.
		fHP = fMaxHP = info.fHP + nInfi * (100 + 100 * (int)Info.nDifficult);
		imgChar.sprite = RSMgr.GetSprite(info.strSprite);

		_mat.SetFloat("_Alpha", 0.0f);
		_mat.SetFloat("_ColorR", 0.0f);
		_mat.SetFloat("_ColorG", 0.0f);
		_mat.SetFloat("_ColorB", 0.0f);

		bEndDist = false;

		RefreshHP();
	}

	public virtual void SetDamage(float fDmg, bool bColor = true, bool bFX = true)
	{
		if( fDmg == 0.0f )
			return;

		if ( fDmg > 0.0f && bFX )
			psHit.Play();

		if(fDmg > 0.0f && bColor)
		{
			if(ShakeID != 0)
			{
				// Cancelling and re-centring x keeps overlapping shakes from leaving the sprite
				// offset.
				LeanTween.cancel(ShakeID);
				rtShaker.anchoredPosition = new Vector2(0.0f, rtShaker.anchoredPosition.y);
			}
			ShakeID = LeanTween.moveX(rtShaker, -35.0f, 0.1f).setEase(LeanTweenType.punch).setLoopCount(5).id;
		}

		if ( cr != null && bColor)
			StopCoroutine(cr);

		// Negative damage heals, capped at fMaxHP. A unit already at 0 calls Dead again on each
		// further hit.
		fHP = Mathf.Clamp(fHP - fDmg, 0.0f, fMaxHP);
		RefreshHP();
		if ( fHP <= 0 )
			Dead();
		else if (bColor)
			cr = StartCoroutine(StartColor(fDmg > 0));
	}

	public virtual void Dead()
	{
		PageBattle.obj.DeadMonster(this);
	}

	IEnumerator StartColor(bool bDmg)
	{
		_mat.SetFloat("_Alpha", 0.0f);
		_mat.SetFloat("_ColorR", bDmg ? 1.0f : 0.0f);
		_mat.SetFloat("_ColorG", bDmg ? 1.0f : 1.0f);
		_mat.SetFloat("_ColorB", bDmg ? 1.0f : 0.0f);

		float fTime = 0.0f;
		while(true)
		{
			fTime += Time.deltaTime;
			// Square root of twice the elapsed time makes the tint fade fast and end after 0.5 s.
			// At 0.125 s the rate is 0.5.
			fRate = Mathf.Min(1.0f, fTime * 2);
			fRate = Mathf.Sqrt(fRate);
			_mat.SetFloat("_Alpha", 0.0f);
			_mat.SetFloat("_ColorR", bDmg ? 1.0f - fRate : fRate - 1.0f);
			_mat.SetFloat("_ColorG", 1.0f - fRate);
			_mat.SetFloat("_ColorB", bDmg ? 1.0f - fRate : fRate - 1.0f);

			if( fRate >= 1.0f )
				yield break;
			yield return null;
		}
	}

	protected virtual void RefreshHP()
	{
		imgFill.fillAmount = Mathf.Clamp(fHP / fMaxHP, 0.0f, 1.0f);
	}
}
