/*
 * Fills one leaderboard row with rank, name, score and a character sprite, and highlights the
 * background only on the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;


public class RankElt : MonoBehaviour {
	public Image imgBack, imgChar;

	public Text textScore, textName, textRank;

	bool bPlayer;
	
	public void SetRank (string strName, int nRank, int nScore, short sCharID, bool _bPlayer) {
		imgBack.enabled = _bPlayer;
		imgBack.color = Color.cyan;
		
		// Unknown character ids fall back to unit 1, so the sprite lookup still has a unit.
		if(BData.dictUnit.ContainsKey(sCharID) == false)
			sCharID = 1;
		
		imgChar.sprite = RSMgr.GetSprite (BData.GetUnit (sCharID).strSprite + "_l");
		textScore.text = nScore.ToString();
		textRank.text = nRank.ToString();
		textName.text = strName;
		
		bPlayer = _bPlayer;
	}
}
