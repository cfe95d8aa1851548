/*
 * Moves a UI object along a lane from a far point toward a near one over game turns, with
 * perspective-style growth. SetObject picks the visuals for the object kind and calls
 * InitPosition, which resets distance and sets the start and end points. Each NextTurn adds
 * distance up to fMaxDist and calls RefreshDist, which sets the draw order and tweens scale and
 * position. When the tween completes it calls OnMoveEndCallBack, which reports arrival to
 * PageBattle.obj.LineApproach; bEndDist makes that report happen once per trip.
 */
using UnityEngine;

public class LineObject : MonoBehaviour
{
	public Canvas canvas;
	
	public short sID;
	
	public UnityEngine.UI.Image imgObj;
	
	public Vector2 v2Start;
	
	public Vector2 v2End;
	
	public float fDist;
	
	public float fMaxDist;
	
	[HideInInspector]

	public float fPow; // 투사체 공격력
	
	public CALMENO.Position	ePos;
	
	public CALMENO.LineObj eObj;
	
	public ParticleSystemRenderer[] ps;
	
	public GameObject goParticle;
	
	protected float fDistFactor;
	
	protected bool bEndDist = false;
	
	public void SetObject(CALMENO.LineObj _eObj, CALMENO.Position _ePos, short _sID, float _fPow = 0)
	{
		ePos = _ePos;
		eObj = _eObj;
		sID = _sID;
		fPow = _fPow;
		goParticle.SetActive(_eObj == CALMENO.LineObj.eProjectile);
		imgObj.gameObject.SetActive(_eObj == CALMENO.LineObj.eLineItem);
		if (_eObj == CALMENO.LineObj.eLineItem)
		{
			imgObj.enabled = true;
			imgObj.sprite = Info.GetSpecialSprite((CALMENO.Special)_sID);
		}
		InitPosition();
	}
	
	/// <summary>
	/// Start x is a third of end x, so left lanes go from (-110, 450) to (-330, -260) and centre
	/// lanes stay on x = 0.
	/// </summary>
	public virtual void InitPosition()
	{
		bEndDist = false;
		fDist = 0;
		fMaxDist = Info.DIST_LINEOBJ;
		fDistFactor = 1f / fMaxDist;
		float y = -260, x = 0;
		switch (ePos)
		{
		case CALMENO.Position.eLeft: x = -330; break;
		case CALMENO.Position.eRight: x = 330; break;
		}
		v2Start = new Vector2(x / 3f, 450);
		v2End = new Vector2(x, y);
		RectTransform myTrf = this.transform as RectTransform;
		myTrf.anchoredPosition = v2Start;
		myTrf.localScale = Vector3.one * 0.2f;
	}
	
	
	public virtual void NextTurn(float _fDist, bool bFreeze = false)
	{
		// A zero move returns before the arrival check, so it never triggers the arrival report.
		if (_fDist == 0)
		{
			return;
		}
		
		if (eObj == CALMENO.LineObj.eProjectile && bFreeze)
		{
			return;
		}

		// Arrival can be reported here, before adding distance, in case the tween's completion
		// callback did not report it.
		if (fDist == fMaxDist && !bEndDist)
		{
			OnMoveEndCallBack();
		}
		
		fDist = Mathf.Min(fDist + _fDist, fMaxDist);
		RefreshDist();
	}
	
	protected virtual void OnMoveEndCallBack()
	{
		if (bEndDist)
		{
			return;
		}
		
		if (fDist == fMaxDist)
		{
			bEndDist = true;
			PageBattle.obj.LineApproach(this);
		}
	}
	
	protected virtual void RefreshDist()
	{
		canvas.overrideSorting = true;
		// Projectiles, and gold or silver line items, sort by distance so nearer objects draw on
		// top; other items sort at a fixed 1900.
		int nSort = eObj == CALMENO.LineObj.eProjectile ? (int)fDist : 1900;
		if (eObj == CALMENO.LineObj.eLineItem)
		{
			switch (sID)
			{
			case (short)CALMENO.Special.eGold :
			case (short)CALMENO.Special.eSilver :
			nSort = (int)fDist;
			break;
			}
		}
		canvas.sortingOrder = nSort;
		for (int i = 0; i < ps.Length; i++)
		{
			ps[i].sortingOrder = nSort + (eObj == CALMENO.LineObj.eProjectile ? 2 : -1);
		}
		
		// Progress is squared so the object seems to speed up as it nears; at half distance it is
		// 0.25, giving scale 0.2 + 0.25 × 0.8 = 0.4 and a quarter of the path.
		float fActualDist = fDist * fDistFactor;
		fActualDist *= fActualDist;
		LeanTween.scale(gameObject, Vector3.one * (0.2f + fActualDist * 0.8f), 0.2f).setEase(LeanTweenType.easeOutCubic);
		LeanTween.move(this.transform as RectTransform, v2Start + (v2End - v2Start) * fActualDist, 0.2f)
			.setEase(LeanTweenType.easeInOutQuint).setOnComplete (OnMoveEndCallBack);
	}
}
