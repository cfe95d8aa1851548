/*
 * Lists seven fixed gem packs and starts a store purchase for the one chosen. Awake fills each row
 * from three lookups keyed by the same index, 0 to 6: GetGem for the title, GetDesc for the boost
 * and bonus-gem text, and GetPrice for the price. Purchase closes the popup and then calls the
 * matching Purchaser buy method. All four switches map an index to the same pack, so the index
 * order must match across them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupCash : UIPage {
    public Text[] textItemTitle;
    public Text[] textItemDesc;
    public Text[] textItemPrice;
    public Text textTitle;
    public Text textClose;
	protected override void Awake ()
    {
        base.Awake();
        textTitle.text = BData.GetString("UI0129");
        textClose.text = BData.GetString("UI0126");
        // Each text array needs at least seven entries.
        for (int i = 0; i < 7; i++)
        {
            textItemTitle[i].text = GetGem(i);
            textItemDesc[i].text = GetDesc(i);
            textItemPrice[i].text = GetPrice(i);
        }
    }

    public string GetGem(int nNum)
    {
        // The template's [Gem] token is replaced with the pack's gem amount. An index outside 0 to
        // 6 gives an empty string.
        string str = BData.GetString("UI0135");
        switch(nNum)
        {
            case 0:
                return str.Replace("[Gem]", "120");

            case 1:
                return str.Replace("[Gem]", "360");

            case 2:
                return str.Replace("[Gem]", "660");

            case 3:
                return str.Replace("[Gem]", "1360");

            case 4:
                return str.Replace("[Gem]", "4200");

            case 5:
                return str.Replace("[Gem]", "7200");

            case 6:
                return str.Replace("[Gem]", "15000");
        }
        return string.Empty;
    }

    public string GetDesc(int nNum)
    {
        string strDesc = BData.GetString("UI0136");
        string strSub = BData.GetString("UI0138");
        switch (nNum)
        {
            case 0:
                // The first two packs list only a boost count.
                return strDesc.Replace("[Boost]", "1");

            case 1:
                return strDesc.Replace("[Boost]", "3");

            case 2:
                // From the third pack on, a second phrase after a comma adds the bonus gems. Pack
                // 2 fills the boost template with 5 and the bonus template with 60.
                return strDesc.Replace("[Boost]", "5") + ", " + strSub.Replace("[Gem]", "60");

            case 3:
                return strDesc.Replace("[Boost]", "10") + ", " + strSub.Replace("[Gem]", "160");

            case 4:
                return strDesc.Replace("[Boost]", "30") + ", " + strSub.Replace("[Gem]", "600");

            case 5:
                return strDesc.Replace("[Boost]", "50") + ", " + strSub.Replace("[Gem]", "1200");

            case 6:
                return strDesc.Replace("[Boost]", "100") + ", " + strSub.Replace("[Gem]", "3000");
        }
        return string.Empty;
    }

    public string GetPrice(int nNum)
    {
        string strPrice = string.Empty;
        switch (nNum)
        {
            case 0:
                // The store price is looked up by the pack's gem amount.
                strPrice = Purchaser.single.GetProductPrice(120);
                break;

            case 1:
                strPrice = Purchaser.single.GetProductPrice(360);
                break;

            case 2:
                strPrice = Purchaser.single.GetProductPrice(660);
                break;

            case 3:
                strPrice = Purchaser.single.GetProductPrice(1360);
                break;

            case 4:
                strPrice = Purchaser.single.GetProductPrice(4200);
                break;

            case 5:
                strPrice = Purchaser.single.GetProductPrice(7200);
                break;

            case 6:
                strPrice = Purchaser.single.GetProductPrice(15000);
                break;
        }
        
        // When the store reports "Error", a fixed won price is shown instead. An index outside 0
        // to 6 returns whatever strPrice holds.
        if(strPrice == "Error")
        switch (nNum)
        {
            case 0:
                return "￦1000";

            case 1:
                return "￦2900";

            case 2:
                return "￦4900";

            case 3:
                return "￦9900";

            case 4:
                return "￦29900";

            case 5:
                return "￦49900";

            case 6:
                return "￦99900";
        }
        
        return strPrice;
    }

	protected override void Update ()
    {
        base.Update();
        // Escape closes the popup only while it is the focused page.
        if (Input.GetKeyDown(KeyCode.Escape) && focused == this)
            Close();

	}
    public void Purchase(int nItem)
    {
        // The popup is removed first, before the store purchase flow starts.
        Close();
        switch(nItem)
        {
            case 0:
                Purchaser.single.BuyGem120();
                break;

            case 1:
                Purchaser.single.BuyGem360();
                break;

            case 2:
                Purchaser.single.BuyGem660();
                break;

            case 3:
                Purchaser.single.BuyGem1360();
                break;

            case 4:
                Purchaser.single.BuyGem4200();
                break;

            case 5:
                Purchaser.single.BuyGem7200();
                break;

            case 6:
                Purchaser.single.BuyGem15000();
                break;
        }
    }

    public void Close()
    {
        UIMgr.RemoveTop();
    }
}
