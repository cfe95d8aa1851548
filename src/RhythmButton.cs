/*
 * Sends a press on this button to the battle page as note lane nNum.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RhythmButton : MonoBehaviour, IPointerDownHandler {
	public int nNum;

	public PageBattle page;

	public void OnPointerDown (PointerEventData data) {
		page.ClickNote (nNum);
	}
}
