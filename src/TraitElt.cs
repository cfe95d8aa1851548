/*
 * Renders one trait slot from lookup data and the player's current points. It greys the icon or
 * frame when the trait is unowned or locked. On click it asks PageMain to rebuild the trait page
 * with this trait selected.
 */
using UnityEngine; 
using UnityEngine.UI;
using CALMENO;
using Spine.Unity;

public class TraitElt : MonoBehaviour 
{
	public		Image		imgIcon;
	public		Image		imgFrame;
	public		Image		imgOverFrame;
	public		Image		imgNumFrame;
	public		Text		textNum;
	public		GameObject	goNum;
	public		GameObject	goHighlight;

	public		Trait		eID;

	public	static Color	colorOn = new Color(1.0f, 0.82f, 0.0f, 1.0f);
	public	static Color	colorOff = new Color(0.05f, 0.8f, 1.0f, 1.0f);

	public void Refresh(Trait _eID)
	{
		// Data comes from the field eID. The argument only decides the highlight.
		TraitData info = BData.GetTrait(eID);
		bool bOpen = CheckOpen(info);
		int nCur = Info.GetTrait(eID);

		imgIcon.color = (nCur > 0 ? Color.white : Color.gray);
		imgFrame.color = (bOpen ? Color.white : Color.gray);
		imgOverFrame.gameObject.SetActive(nCur > 0 && info.nMax == 1);
		goNum.SetActive(info.nMax != 1 && (bOpen || nCur > 0));
		textNum.color = imgNumFrame.color = (nCur > 0 ? colorOn : colorOff);
		textNum.text = nCur.ToString() + "/" + info.nMax.ToString();
		goHighlight.SetActive(eID == _eID);
	}

	public static bool CheckOpen(TraitData info)
	{
        // Unlocked when the level requirement is met and the prerequisite, if any, has at least
        // one point.
        return ((int)Info.nLevel >= info.nLevel) && 
					 (info.ePre == Trait.eNone ? true : Info.GetTrait(info.ePre) > 0);
	}

	public void Click()
	{
		Info.PlaySound("Button_C");
		PageMain.obj.RefreshTrait(eID);
	}
}
