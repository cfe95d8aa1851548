using System.Linq;
using CALMENO;
using Xunit;

/// <summary>The game's rules in Info and BData, on the tables the boot loads.</summary>
public class RulesTests
{
	public RulesTests()
	{
		new GameRun();
	}

	[Fact]
	public void LevelsComeFromTheSavedExp()
	{
		// Level 1 needs 10 exp, and each level 150 more; the exp into the level is kept; 99 is the top.
		int[,] cases = { { 9, 1, 9 }, { 175, 3, 5 }, { 10000000, 99, -1 } };
		for (int i = 0; i < cases.GetLength(0); i++)
		{
			Info.save.nExp = cases[i, 0];
			Assert.Equal(cases[i, 1], Info.CheckLevel());
			Assert.Equal(cases[i, 1], (int)Info.nLevel);
			Assert.True(cases[i, 2] < 0 || cases[i, 2] == Info.nCurExp);
		}

		// A level-up is due once the total exp reaches what the next level needs in all (1550 for level 6).
		Info.save.nExp = 1000;
		Assert.Equal(5, Info.CheckLevel());
		Assert.False(Info.CanLevelUp());
		Info.save.nExp = 1550;
		Assert.True(Info.CanLevelUp());
	}

	[Fact]
	public void ItemsAreMadeForTheirTypeAndGradeAndCompareAndSellByTheirStats()
	{
		for (byte grade = 0; grade <= 3; grade++)
		{
			PlayerEquipData item = Info.CreateRandomItem(35, grade);
			EquipData equip = BData.GetEquip(item.sID);
			Assert.InRange(35, equip.nMinLevel, equip.nMaxLevel - 1);
			Assert.Equal(35 + new[] { 0, 1, 3, 5 }[grade], (int)item.nItemLevel);
			Stat[] stats = item.eStat.Where(s => s != Stat.eNone).ToArray();
			Assert.Equal(grade + 1, stats.Length);
			Assert.Equal(stats.Length, stats.Distinct().Count());
			Assert.All(stats, s => Assert.Contains(s, Info.GetAvailableStat(equip.eType).Append(item.eStat[0])));
			Stat main = equip.eType == Equip.eWeapon ? Stat.eRAtk : equip.eType == Equip.eArmor ? Stat.eRDef : equip.eType == Equip.eTrinket ? Stat.eRScore : item.eStat[0];
			Assert.Equal(main, item.eStat[0]);
		}

		// A level-9 weapon of rhythm attack (1 to 3 at level 0, 15 to 30 at level 100), halfway: 2.4 to 5.7, so 4.
		PlayerEquipData weak = Weapon(9, 0.5f), strong = Weapon(19, 1f);
		Assert.Equal(4f, Info.GetStatConvert(weak, 0, 0));
		Assert.Equal(4f, Info.GetStatEquip(weak)[(int)Stat.eRAtk]);
		Assert.Equal(9 * 20 * 3 / 4, Info.GetEquipSellPrice(weak.UID));

		// Against nothing equipped an item shows its stats alone; against the equipped one, what it gains or loses.
		Assert.Equal("4 " + Info.GetStatName(Stat.eRAtk), Info.GetEquipDiffDesc(weak, true)[2]);
		Info.save.nEquipItem[(int)Equip.eWeapon] = weak.UID;
		Assert.Contains("▲(+4)", Info.GetEquipDiffDesc(strong, true)[2]);
		Assert.Contains("2▼(-2)", Info.GetEquipDiffDesc(Weapon(9, 0f), false)[1]);
		Assert.Contains("4(-)", Info.GetEquipDiffDesc(weak.UID, false)[1]);
	}

	static PlayerEquipData Weapon(int nLevel, float fFactor)
	{
		PlayerEquipData item = new PlayerEquipData { UID = Info.save.ItemUID++, sID = 1, nItemLevel = nLevel };
		item.eStat[0] = Stat.eRAtk;
		item.fFactor[0] = fFactor;
		Info.AddPlayerItem(item);
		return item;
	}

	[Fact]
	public void CharactersUnlockAsTheirConditionIsMet()
	{
		short[] open = { 0, 1, 2, 3, 11 };
		Assert.All(open, id => Assert.True(Info.CheckUnlockUnit(id)));
		short[] locked = { 5, 6, 7, 8, 9, 10, 12, 13, 14, 15, 16 };
		Assert.All(locked, id => Assert.False(Info.CheckUnlockUnit(id)));

		Info.SetPlayerUnit(1, true, 10);
		Info.SetPlayerUnit(2, true, 1);
		Info.SetPlayerUnit(3, true, 1);
		Info.save.nMaxScore = 30000;
		Info.save.nStartItem[(int)StartItem.eHealth] = 3;
		Info.SetPlayerPet(1, true, 10);
		Info.SetPlayerPet(2, true, 1);
		Assert.All(locked.Take(locked.Length - 1), id => Assert.True(Info.CheckUnlockUnit(id)));
		Assert.False(Info.CheckUnlockUnit(16));
		Assert.Equal(3, Info.nCountChar);
		Assert.Equal(1, Info.nCountMaxChar);
	}

	[Fact]
	public void StartItemsBoostsTraitsAndPetsFollowTheirRules()
	{
		Assert.InRange(Info.AddStartItem(StartItem.eRandom), 1, 8);
		Assert.NotEqual(Stat.eNone, Info.eRandBoost);
		Assert.True(Info.nRandBoost > 0);
		Assert.Equal(1, Info.AddStartItem(StartItem.eHealth));
		Info.AddBoostSet(2);
		Assert.Equal(2, Info.GetStartItem(StartItem.eRevive));
		Assert.Equal(BData.GetString("UI0013") + " Lv.1", Info.GetStartItemName(StartItem.eHealth));

		// A trait point costs the trait's cost until the trait is full; the stats add up per trait.
		Info.save.nTrait = 3;
		Assert.True(Info.AddTrait(Trait.eCrScore));
		Assert.False(Info.AddTrait(Trait.eCrScore));
		Assert.Equal(1, (int)Info.save.nTrait);
		Info.AddTrait(Trait.eGoldBonus, false);
		Info.AddTrait(Trait.eGoldBonus, false);
		Assert.Equal(4f, Info.GetTraitFactor(Trait.eGoldBonus));
		float[] stats = Info.GetTraitStat();
		Assert.Equal(4f, stats[(int)Stat.eGold]);
		Assert.Equal(4f, stats.Sum());

		// A pet grows with its level, up to 10, and only when owned.
		Info.UpgPlayerPet(3);
		Assert.Equal(0, Info.GetPlayerPet(3).nLevel);
		Info.SetPlayerPet(3, true, 9);
		Info.UpgPlayerPet(3);
		Info.UpgPlayerPet(3);
		Assert.Equal(10, Info.GetPlayerPet(3).nLevel);
		Assert.Equal(40 - 2 * 10, Info.GetPetPower(3));
		Assert.Equal(1, Info.nCountMaxPet);
	}
}
