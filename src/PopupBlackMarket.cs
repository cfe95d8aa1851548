/*
 * Offers one randomly created S-grade item, a few levels above the player, for cash. Awake labels
 * the popup and rolls the item. CreateNewItem fills the item's display and works out its price.
 * Purchase pays, adds the item, counts daily progress, refreshes PageMain and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupBlackMarket : UIPage {
    public Text textTitle;
    public Text textPurchase;
    public Text textClose;

    public Image imgItemSprite;
    public Text textItemLevel;
    public Text textItemName;
    public Text textItemGrade;
    public Image imgItemGrade;

    public Text textItemMainStat;
    public Text textItemSubStat;
    public Text textItemDiff;

    public Text textItemPrice;

    public GameObject goItemPurchase;

    CALMENO.PlayerEquipData eData;
    bool bPurchase = false;

    ObscuredInt nPrice = 0;
	protected override void Awake ()
    {
        base.Awake();
        textTitle.text = BData.GetString("UI0201");
        textPurchase.text = BData.GetString("UI0033");
        textClose.text = BData.GetString("UI0126");
        CreateNewItem();
    }

    public void CreateNewItem()
    {
        // Random.Range with ints excludes its upper bound, so the item level is the player's level
        // plus 12 to 17, capped at 99.
        eData = Info.CreateRandomItem(Mathf.Min(Random.Range((int)Info.nLevel + 12, (int)Info.nLevel + 18), 99), (byte)CALMENO.ItemGrade.S);

        imgItemSprite.sprite = RSMgr.GetSprite(BData.GetEquip(eData.sID).strSprite);
        textItemName.text = BData.GetString(BData.GetEquip(eData.sID).strName);
        textItemLevel.text = "Lv." + eData.nItemLevel.ToString();
        textItemGrade.text = eData.byGrade == (int)CALMENO.ItemGrade.S ? "S" : eData.byGrade == (int)CALMENO.ItemGrade.A ? "A" : eData.byGrade == (int)CALMENO.ItemGrade.B ? "B" : "C";
        imgItemGrade.color = eData.byGrade == (int)CALMENO.ItemGrade.S ? Color.cyan : eData.byGrade == (int)CALMENO.ItemGrade.A ? new Color(0.12f, 1f, 0f) : eData.byGrade == (int)CALMENO.ItemGrade.B ? new Color(0.6f, 0f, 1f) : new Color(0.4f, 0.4f, 0.4f);

        // Index 0 is the sub-stat text, index 1 the difference and index 2 the main stat.
        string[] strStat = Info.GetEquipDiffDesc(eData, true);
        textItemSubStat.text = strStat[0];
        textItemDiff.text = strStat[1];
        textItemMainStat.text = strStat[2];


        // The price is twice the base cash price plus 40% of it for each unit of the summed
        // factors. A base of 100 with factors summing to 2.0 gives 200 + 80 = 280.
        nPrice = (int)(Info.GetItemCashPrice(eData.nItemLevel) * 2 + Info.GetItemCashPrice(eData.nItemLevel) * ((float)eData.fFactor[0] + (float)eData.fFactor[1] + (float)eData.fFactor[2] + (float)eData.fFactor[3]) * 0.4f);

        textItemPrice.text = nPrice.ToString();

        goItemPurchase.SetActive(true);
        Info.PlaySound("Archive");
    }

    public void Purchase()
    {
        // If the player is short of cash, the cash shop opens instead and the offer stays open.
        if (PageMain.obj.nCash < nPrice)
        {
            UIMgr.ShowCashShop();
            return;
        }

        PageMain.obj.nCash -= nPrice;
        Info.AddPlayerItem(eData);
        Info.AddDailyProgress(CALMENO.Daily.eNewItem, 1, CALMENO.Operation.eAdd);
        PageMain.obj.RefreshItem(-1);
        PageMain.obj.ReallocQuest();
        // Hiding the purchase panel keeps the same item from being bought a second time.
        goItemPurchase.SetActive(false);
        SaveManager.Save();
        Info.PlaySound("Cash");
    }
    
    public void Close()
    {
        Info.PlaySound("Button_B");
        UIMgr.RemoveTop();
    }

}
