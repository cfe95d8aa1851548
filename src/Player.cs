/*
 * Builds the player unit for a battle and keeps its skill bar and HP bar current. SetPlayer sums
 * base, level-growth, start-item, trait and equipment stats into fStat, and then SetSkill decides
 * how this unit's skill gauge fills. The battle calls the Do* hooks on events such as kills, hits,
 * criticals, blocks and turn changes. Each hook acts only for certain unit IDs: it either fills
 * the gauge or fires the skill at once through PageBattle. nRemain and fSkillGauge share one bar,
 * which shows remaining skill turns while any remain and the gauge otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using CALMENO;
public class Player : Unit
{
    public RectTransform rtChar;

    public ParticleElt psGuard;
    public ParticleElt psHeal;
    public Image imgSkillFill;
    public Image imgSkillAura;
    public GameObject goSkill;
    public float fSkillMax;

    public Image imgAddFill;
    private float _fSkillGauge;
    public float fSkillGauge
    {
        get
        {
            return _fSkillGauge;
        }
        set
        {
            _fSkillGauge = value;
            // The gauge is drawn only while no skill turns remain. A zero fSkillMax is treated as
            // 1 to avoid dividing by zero. A gauge of 5 out of 20 gives 348 * 0.25 = 87 px.
            if(_remain <= 0)
                imgSkillFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 348 * Mathf.Clamp(_fSkillGauge / (fSkillMax == 0f? 1f : fSkillMax), 0f, 1f));
        }
    }

    private float fTempHP = 0;
    public int nSkillDuration;

    private int _remain;
    public int nRemain
    {
        get
        {
            return _remain;
        }
        set
        {
            _remain = value;
            imgSkillAura.enabled = _remain > 0;
            if (_remain > 0)
            {
                float rate = 1f;
                if (nSkillDuration != 0)
                    rate = (float) _remain / (float) nSkillDuration;

                imgSkillFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 348 * rate);
            }
            else
            {
                // Assigning the same value runs the setter again, so the bar switches back to
                // drawing the gauge.
                fSkillGauge = fSkillGauge;
            }
        }
    }

    /// <summary>
    /// Holds one slot for each Stat enum value and is indexed by casting the enum.
    /// </summary>
    public float[] fStat = new float[(int)CALMENO.Stat.eMax];

    public void SetPlayer(short _sID)
    {
        sID = _sID;

        for (int i = 0; i < fStat.Length; i++)
        {
            fStat[i] = 0;
        }

        UnitData ud = BData.GetUnit(sID);
        imgChar.sprite = RSMgr.GetSprite(ud.strSprite);

        List<float[]> listEquipStat = new List<float[]>();

        int nLevel = Info.GetPlayerUnit(sID).nLevel;
        // Example: level 10, growth 3, base 100 and a health start-item count of 2 give 30 + 100 +
        // 15 = 145.
        fStat[(int)CALMENO.Stat.eMaxHP] = (nLevel * ud.nGrowHP) + ud.nMaxHP + (Info.save.nStartItem[(int)CALMENO.StartItem.eHealth] + 1) * 5;

        if(Info.save.nStartItem[(int)CALMENO.StartItem.eMoreHealth] > 0)
        {
            // Uses up one charge of the item. The extra 30 is kept in fTempHP so that RefreshHP
            // can draw it as a separate bonus segment.
            Info.save.nStartItem[(int)CALMENO.StartItem.eMoreHealth]--;
            fStat[(int)CALMENO.Stat.eMaxHP] += 30;
            fTempHP = 30f;
        }
        switch(sID)
        {
            // Units 1 to 3 each gain a level-scaled bonus to one defence or critical-damage stat.
            case 1:
                fStat[(int)CALMENO.Stat.eBDef] += (ud.fSp1 + (ud.fSp1Grow * nLevel));
                break;
            case 2:
                fStat[(int)CALMENO.Stat.eRDef] += (ud.fSp1 + (ud.fSp1Grow * nLevel));
                break;
            case 3:
                fStat[(int)CALMENO.Stat.eCrDmg] += (ud.fSp1 + (ud.fSp1Grow * nLevel));
                break;
        }

        // This assigns rather than adds, so it replaces anything written to eBAtk earlier.
        fStat[(int)CALMENO.Stat.eBAtk] = ud.fAtk;
        fStat[(int)CALMENO.Stat.eCrRate] += 5;


        // Set from max HP at this point, before traits and equipment are summed in below, so those
        // bonuses do not change fHP or fMaxHP here.
        fHP = fMaxHP = fStat[(int)CALMENO.Stat.eMaxHP];
        
        nSkillDuration = (int)(ud.fTurn + (ud.fTurnGrow * nLevel));
        // Starts with no skill turns, which hides the aura and draws the gauge.
        nRemain = 0;

        for (int i = 0; i < Info.save.nEquipItem.Length; i++)
        {
            // A value of -1 marks an empty equipment slot.
            if ((long)Info.save.nEquipItem[i] != -1)
            {
                listEquipStat.Add(Info.GetStatEquip(Info.save.nEquipItem[i]));
            }
        }

        float[] fTraitStat = Info.GetTraitStat();
        for (int i = 0; i < fStat.Length; i++)
        {
            // Each stat gets the trait bonus plus every equipped item's value at the same index,
            // so each of these arrays is read up to fStat.Length.
            fStat[i] += fTraitStat[i];
            for (int j = 0; j < listEquipStat.Count; j++)
            {
                fStat[i] += listEquipStat[j][i];
            }
        }
        

        SetSkill(sID);
        RefreshHP();
    }

    void SetSkill(short sID)
    {
        UnitData ud = BData.GetUnit(sID);
        int nLevel = Info.GetPlayerUnit(sID).nLevel;
        // Cleared first so that a previous unit's gauge never carries over.
        fSkillGauge = 0;
        // IDs not listed here, such as 9 or 10, leave fSkillMax and goSkill unchanged.
        switch (sID)
        {
            // Units 0 to 8 have no gauge: their skills fire straight from hooks such as DoKill or
            // DoAttack, so the gauge UI is hidden.
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
                fSkillMax = 0;
                goSkill.SetActive(false);
                break;
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 17:
                goSkill.SetActive(true);
                fSkillMax = ud.fSp1 + (ud.fSp1Grow * nLevel);
                break;
            case 16:
                goSkill.SetActive(true);
                fSkillMax = 10;
                break;
        }
}

    public void DoKill()
    {
        if (sID == 6)
            UseSkill();
    }

    public void DoAttack()
    {
        if (sID == 5)
            UseSkill();
    }

    public void DoHit()
    {
        if (sID == 11)
        {
            fSkillGauge += 3;
            CheckUseSkill();
        }
    }

    public void DoPerfect()
    {
        switch (sID)
        {
            case 4:
                // Fires with a chance in percent taken from Info.GetUnitPower1; a value of 25
                // fires on about one perfect in four.
                if (Random.Range(0, 100) < Info.GetUnitPower1(sID))
                    UseSkill();
                break;

            case 14:
                fSkillGauge += 1;
                CheckUseSkill();
                break;
        }
    }

    public void DoCritical()
    {
        switch (sID)
        {
            case 12:
                fSkillGauge += 1;
                CheckUseSkill();
                break;
            case 15:
                fSkillGauge += 1;
                CheckUseSkill();
                break;
            case 14:
                fSkillGauge += 1;
                CheckUseSkill();
                break;
        }

        // Unit 15 also fires its second skill on every critical, after any gauge skill above.
        if (sID == 15)
            UseSkill2();
    }

    public void DoBlock()
    {
        if (sID == 13)
        {
            fSkillGauge += 1f;
            CheckUseSkill();
        }
    }

    public void DoEscape()
    {
        if (sID == 8)
            UseSkill();
    }

    public void DoNextTurn(int nCombo, int nCurrent)
    {
        // Passing nCurrent into nRemain redraws the shared bar before any gauge is added.
        nRemain = nCurrent;
        switch(sID)
        {
            case 16:
                fSkillGauge += 1;
                CheckUseSkill();
                break;
            case 11:
                // Unit 11 gains more per turn as the combo grows: a combo of 50 adds 1.5.
                fSkillGauge += (1 + nCombo * 0.01f);
                CheckUseSkill();
                break;
            case 17:
                fSkillGauge += 1;
                CheckUseSkill();
                break;
        }
    }

    void CheckUseSkill()
    {
        // Fires once the gauge reaches or passes its maximum; UseSkill then resets the gauge to 0.
        if (fSkillMax <= fSkillGauge)
            UseSkill();
    }

	void UseSkill () 
    {
        // The gauge is reset before the battle page is told about the skill.
        fSkillGauge = 0;
        PageBattle.obj.OnPlayerSkill(sID);        
    }

    void UseSkill2()
    {
        PageBattle.obj.OnPlayerSkill2(sID);
    }

    public void MoveTo(bool bLeft)
    {
        // Moves one lane per call and stops at eLeft or eRight. This relies on the lanes being
        // consecutive enum values.
        if (!bLeft)
        {
            if (ePos != CALMENO.Position.eRight)
                ePos++;
        }
        else
        {
            if (ePos != CALMENO.Position.eLeft)
                ePos--;
        }
        MoveTo(ePos);
    }

    void MoveTo(CALMENO.Position _pos)
    {
        ePos = _pos;
        // Any position other than eLeft or eRight is drawn at the centre, x = 0.
        float x = 0;
        switch (ePos)
        {
            case CALMENO.Position.eLeft:
                x = -240;
                break;
            case CALMENO.Position.eRight:
                x = 240;
                break;
        }
        // Cancelling first keeps an earlier move tween from fighting the new one when inputs come
        // quickly.
        LeanTween.cancel(rtChar.gameObject);
        LeanTween.moveX(rtChar, x, 0.1f).setEase(LeanTweenType.easeInOutCirc);
    }

    protected override void RefreshHP()
    {
        float fRate = Mathf.Clamp(fHP / fMaxHP, 0f, 1f);
        // The colour fades from green through yellow to red. At 60% HP or more, red is 0 and green
        // is 1; at 40%, both are 1; by 15%, green has reached 0.
        imgFill.color = new Color(Mathf.Clamp((0.6f - fRate) * 5f, 0f, 1f), 1f - Mathf.Clamp((0.4f - fRate) * 4f, 0f, 1f), 0f, 1f);
        fRate *= 372;
        // Below 16 px a sliced bar cannot shrink any further, so it switches to a 16 px filled
        // image. At 3% HP the width would be 11.16 px, giving a fill of about 0.70.
        if (fRate < 16f)
        {
            imgFill.type = Image.Type.Filled;
            imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 16f);
            imgFill.fillAmount = fRate / 16f;
        }
        else
        {
            imgFill.type = Image.Type.Sliced;

            // The main bar stops at the base, non-temporary share. With 175 max HP including 30
            // temporary, any HP from 145 up draws 372 * 145 / 175 px.
            if(fHP >= fMaxHP - fTempHP)
                imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 372 * Mathf.Clamp((fMaxHP - fTempHP) / fMaxHP, 0f, 1f));
            else
                imgFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 372 * Mathf.Clamp(fHP / fMaxHP, 0f, 1f));

            imgFill.fillAmount = 1.0f;
        }

        // The add bar reaches current HP, so only the part beyond the base share shows past the
        // main bar. It shrinks to 0 width once HP falls below that share.
        if (fHP >= fMaxHP - fTempHP)
            imgAddFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 372 * Mathf.Clamp(fHP / fMaxHP, 0f, 1f));
        else
            imgAddFill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0f);
    }

}
