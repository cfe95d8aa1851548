using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The battle: PageBattle with its rhythm tool and songs on its own object, the four rhythm
	/// buttons (1 attack, 2 defence, 3 left, 4 right, as CALMENO.Action numbers them), the hero, the
	/// three monsters and the line objects (inactive until the battle sends them), the note prefab,
	/// the damage texts with their animators, and the battle's popups as their prefabs lay them out.
	/// </summary>
	static void BuildBattle()
	{
		// Texts whose panel the popups hide or show by text.transform.parent.
		Prefab.Setup<PopupPause>(p => { InPanel(p.textResume); InPanel(p.textQuit); });
		Prefab.Setup<PopupGameResult>(p => { InPanel(p.textGoldSub); InPanel(p.textExpSub); InPanel(p.textTPExpSub); });
		// The revive choices, with their texts, show when the popup's opening animation ends.
		Prefab.Setup<PopupRevive>(p =>
		{
			p.gameObject.AddComponent<AnimationEnd>().Set(1f, "ShowRevive");
			In(p.goRevive, p.textRevive, p.textReviveItem, p.textSpecial, p.textCash);
		});

		Make<PageBattle>(setup: page =>
		{
			page.rhythmTool = page.gameObject.AddComponent<RhythmTool>();
			page.acMusic = acMusic;
			page.prefabNote = Prefab.Blank(typeof(NoteElt));
			page.listNote = new List<NoteElt>();
			page.goAdj = new GameObject[5];
			for (int i = 0; i < page.goAdj.Length; i++)
				page.goAdj[i] = Panel("Adj" + i, page.transform).gameObject;

			page.rtButton = new RectTransform[4];
			for (int i = 0; i < page.rtButton.Length; i++)
			{
				int n = i + 1;
				page.rtButton[i] = (RectTransform)Make<RhythmButton>("Button" + n, page.transform, b => { b.nNum = n; b.page = page; }).transform;
			}

			page.player = Make<Player>("Player", page.transform, p =>
			{
				p.bHero = true;
				p.ePos = CALMENO.Position.eCenter;
				p.rt = (RectTransform)p.transform;
			});
			page.listMonster = new Monster[3];
			for (int i = 0; i < page.listMonster.Length; i++)
			{
				page.listMonster[i] = Make<Monster>("Monster" + i, page.transform, m =>
				{
					m.rt = (RectTransform)m.transform;
					m.ePos = (CALMENO.Position)i;
					// A gauge for each of a monster's four skills.
					m.listGuage = new SkillGauge[4];
					for (int j = 0; j < m.listGuage.Length; j++)
						m.listGuage[j] = Make<SkillGauge>("Gauge" + j, m.transform);
				});
				page.listMonster[i].gameObject.SetActive(false);
			}
			page.listLineObj = new List<LineObject>();
			for (int i = 0; i < 5; i++)
			{
				page.listLineObj.Add(Make<LineObject>("LineObj" + i, page.transform));
				page.listLineObj[i].gameObject.SetActive(false);
			}

			// Combo, fever and tempo show in panels of their own.
			page.textCombo = Make<Text>("textCombo", Panel("Combo", page.transform));
			page.textFever = Make<Text>("textFever", Panel("Fever", page.transform));
			page.textTempo = Make<Text>("textTempo", Panel("Tempo", page.transform));

			// The stage texts and the damage texts are animated on their own objects.
			page.textStageNum = Make<Text>("textStageNum", page.transform);
			page.typeStageNum = page.textStageNum.gameObject.AddComponent<TypefaceAnimator>();
			page.textStageName = Make<Text>("textStageName", page.transform);
			page.typeStageName = page.textStageName.gameObject.AddComponent<TypefaceAnimator>();
			page.textDamage = new Text[6];
			page.taDamage = new TypefaceAnimator[page.textDamage.Length];
			for (int i = 0; i < page.textDamage.Length; i++)
			{
				page.textDamage[i] = Make<Text>("textDamage" + i, page.transform);
				page.taDamage[i] = page.textDamage[i].gameObject.AddComponent<TypefaceAnimator>();
				page.taDamage[i].onComplete += page.EndDamageFont;
			}
		});
	}

	/// <summary>A new empty object under parent, to hold a page's element.</summary>
	static Transform Panel(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.transform;
	}

	/// <summary>Puts a prefab's text in a panel of its own, where the text was.</summary>
	static void InPanel(Text text)
	{
		Transform panel = Panel(text.name + "Panel", text.transform.parent);
		text.transform.SetParent(panel, false);
	}

	/// <summary>Stands in for an animation's event: calls the method on its object once the animation has played.</summary>
	class AnimationEnd : MonoBehaviour
	{
		float fDelay;
		string strMethod;

		public void Set(float delay, string method)
		{
			fDelay = delay;
			strMethod = method;
		}

		void Update()
		{
			if (strMethod == null)
				return;
			fDelay -= Time.deltaTime;
			if (fDelay > 0f)
				return;
			SendMessage(strMethod);
			strMethod = null;
		}
	}
}
