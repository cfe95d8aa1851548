/*
 * Shows one owned equipment entry in the shop grid with its sprite, an equipped mark when its uid
 * fills the slot for its type, and a new mark. A click opens the entry in detail on the main page.
 */
using UnityEngine;
using UnityEngine.UI;

using CALMENO;

public class ShopItemElt : MonoBehaviour {
	public Image imgSprite, imgFrame;

	public GameObject goEquip, goLock;

	[HideInInspector]
	public long uid;
	[HideInInspector]
	public bool bOwn;
	
	public void SetItem (bool bEnable, long _uid) {
		gameObject.SetActive (bEnable);
		uid = _uid;

		// A disabled cell still stores the uid but skips the data lookups.
		if (!bEnable) {
			return;
		}

		PlayerEquipData data = Info.GetPlayerItem (uid);
		EquipData equip = BData.GetEquip (data.sID);

		bool bEquip = (Info.save.nEquipItem [(int)equip.eType] == uid);

		goEquip.SetActive (bEquip);
		goLock.SetActive (data.bNew);
		imgSprite.sprite = RSMgr.GetSprite(equip.strSprite);
	}

	public void OnClick () {
		if (PageMain.obj) {
			PageMain.obj.PlaySound ("Button_C");
			PageMain.obj.SetDetailEquip (uid);
			PageMain.obj.RefreshItem (uid);
		}
		
	}
}
