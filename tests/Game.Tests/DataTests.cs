using System;
using System.Collections;
using System.Reflection;
using CALMENO;
using UnityEngine;
using Xunit;

/// <summary>
/// The design tables as BData loads them when the Start scene places it. The lookups are kept once
/// per process, so each test forgets them first, as a new process starts without them.
/// </summary>
public class DataTests
{
	static void ForgetTables()
	{
		foreach (FieldInfo f in typeof(BData).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (f.GetValue(null) is IDictionary d)
				d.Clear();
			else if (f.GetValue(null) is IList l)
				l.Clear();
		}
		BData.bLoaded = false;
	}

	[Fact]
	public void TablesLoadOnBootAndTheLookupsTheJobsUseAnswer()
	{
		ForgetTables();
		new GameRun();
		Assert.True(BData.bLoaded);

		// A string in each language, from the UI sheet and from the stat sheet; an unknown one shows its id.
		string[] warning = { "헤드폰을 권장합니다.", "Headphones recommended.", "ヘッドホン推奨。" };
		for (short lang = 0; lang < 3; lang++)
		{
			Info.save.sLang = lang;
			Assert.Equal(warning[lang], BData.GetString("UI0157"));
		}
		Info.save.sLang = 1;
		Assert.Equal("Rhythm ATK", BData.GetString("STAT002"));
		Assert.Equal("UI9999", BData.GetString("UI9999"));

		// An item of a type for a level: the drop range takes its least level and not its most.
		Assert.Equal(1, BData.GetEquip(Equip.eWeapon, 0));
		Assert.Equal(2, BData.GetEquip(Equip.eWeapon, 40));
		Assert.Equal(12, BData.GetEquip(Equip.eTrinket, 99));
		Assert.Throws<ArgumentOutOfRangeException>(() => BData.GetEquip(Equip.eWeapon, 100));

		// A quest type's steps, in the sheet's order.
		Assert.Equal(new short[] { 1, 2, 3 }, BData.GetQuestType(Quest.eMonster));
	}

	[Fact]
	public void AMalformedRowStopsTheLoadAndLeavesTheDataUnloaded()
	{
		try
		{
			new GameRun();
			// An unknown type in the second row.
			DataEquip equip = ScriptableObject.CreateInstance<DataEquip>();
			equip.sheets.Add(new DataEquip.Sheet());
			equip.sheets[0].list.Add(new DataEquip.Param { Index = 1, Type = "eWeapon", DropMax = 10 });
			equip.sheets[0].list.Add(new DataEquip.Param { Index = 2, Type = "eSword", DropMax = 10 });
			ForgetTables();
			Assert.Throws<ArgumentException>(() => Engine.Build(() => Scenes.Make<BData>(setup: b => b._equip = equip)));
			Assert.False(BData.bLoaded);
			Assert.NotEmpty(BData.dictString);
			Assert.Single(BData.dictEquip);
			Assert.Empty(BData.dictUnit);
		}
		finally
		{
			ForgetTables();
			new GameRun();
		}
	}
}
