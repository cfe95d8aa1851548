/*
 * Displays a skill's charge as a fill bar with cooldown ticks. SetSkill picks the icon, colours
 * and tick layout for the skill, and hides the gauge when there is no skill or the skill is a
 * projectile. RefreshGauge sizes and colours the fill and needs info set by an earlier SetSkill.
 */
using UnityEngine; using System.Collections; using UnityEngine.UI;
using CALMENO;

public class SkillGauge : MonoBehaviour
{
	public RectTransform[] rtBar;
	public Image	imgFill;
	public Image[]	imgIcon;
	public RectTransform	rtGuage;

	[HideInInspector] public SkillData	info;

	Color	color = new Color(1, 0, 0);
	Color	highlight = new Color(1, 1, 1);

	public void SetSkill(short sID)
	{
		info = null;
		gameObject.SetActive(sID > 0);
		if ( sID <= 0 )
			return;

		info = BData.GetSkill(sID);
		if ( info.eType == PatternType.eProjectile ) {
			gameObject.SetActive(false);
			return;
		} else {
			imgIcon[0].gameObject.SetActive(info.eType == PatternType.eAttack);
			imgIcon[1].gameObject.SetActive(info.eType == PatternType.eCounter);
		}

		if(info.eType == PatternType.eCounter) {
			color = Color.cyan;
			highlight = Color.magenta;
		} else {
			color = Color.red;
			highlight = Color.white;
		}

		int dist = 204;
		if ( info.nCool != 0 ) {
			// Integer division: nCool 4 gives 51, placing the active ticks at x -49, 2 and 53. The
			// loop reads all ten rtBar entries.
			dist = 204 /info.nCool;
		} else
			dist = 408;

		for ( int i=0 ; i<10 ; i++ ) {
			if ( i >= info.nCool-1 ) {
				rtBar[i].gameObject.SetActive(false);
				continue;
			} else
				rtBar[i].gameObject.SetActive(true);

			rtBar[i].anchoredPosition = new Vector2(-100 + (i+1) * dist, 0);
		}

		RefreshGauge(0);
	}

	public void RefreshGauge(int nCharge)
	{
		// Only an exact full charge shows the highlight colour. A zero-cooldown skill is
		// highlighted at charge 0.
		imgFill.color = nCharge == info.nCool ? highlight :color;

		// Width is 0 when empty, otherwise 16 plus 206 times the rate. Half charge gives 119 and
		// full charge gives 222; a skill without cooldown is always full.
		float fRate = info.nCool > 0 ? Mathf.Min(1.0f, nCharge /(float)info.nCool) : 1.0f;
		imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (222.0f * fRate) + (fRate != 0 ? (16.0f *(1-fRate)) : 0));
	}
}
