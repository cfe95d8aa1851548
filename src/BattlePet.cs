using UnityEngine;
using CALMENO;
using UnityEngine.UI;

public class BattlePet : MonoBehaviour 
{
	public Image imgPet;

	[HideInInspector] public int nPower = 0;
	[HideInInspector] public int nTurn = 0;
	[HideInInspector] public short sID = 0;

	[HideInInspector] public PetSkill skill = PetSkill.eNone;

	int nMaxTurn = 0;
	public RectTransform rt;
	public RectTransform rtPoser;


	void Awake()
	{
		LeanTween.moveY(rtPoser, -30, 2.0f).setEase(LeanTweenType.easeInOutQuad).setLoopPingPong();
	}

	public void SetPet(short _sID)
	{
		sID = _sID;

		if (sID <= 0)
		{
			imgPet.enabled = false;
			return;
		}

		PetData data = BData.GetPet(sID);

		skill = data.eType;
		imgPet.sprite = RSMgr.GetSprite(data.strSprite);

		nPower = Info.GetPetPower(sID);
		nTurn = 0;

		switch (data.eType)
		{
			case PetSkill.eScoreToCoin:
			case PetSkill.eCoinToScore:
				nMaxTurn = 5;
				break;
			case PetSkill.eWaterShield:
				nTurn = 25;
				nMaxTurn = 30;
				break;
			default:
				nMaxTurn = nPower;
				break;
		}

	}

	public void NextTurn(int nCount = 1)
	{
		if (sID <= 0)
		{
			return;
		}

		PetData data = BData.GetPet(sID);

		nTurn += nCount;

		switch (data.eType)
		{
			case PetSkill.eMustCri:
			case PetSkill.eComboCri:
			case PetSkill.eCriCombo:
			case PetSkill.eGoldNote:
			case PetSkill.eFireBall:
			case PetSkill.eAttack:
				break;

			default :
				if (Ready() && PageBattle.obj.OnPetSkill(BData.GetPet(sID).eType) == true)
				{
					Cooldown();
				}
				break;
		}						
}

	public bool Ready()
	{
		return nTurn >= nMaxTurn;
	}

	public void Cooldown()
	{
		nTurn = 0;

		rt.localScale = Vector3.one * 1.2f;
		LeanTween.scale(gameObject, Vector3.one, 0.25f).setEase(LeanTweenType.easeInBack);
	}

	public void Move(bool bLeft)
	{
		LeanTween.moveX(rt, (bLeft == true ? -150 : 150), 0.2f).setEase(LeanTweenType.easeInOutCirc);
	}
}
