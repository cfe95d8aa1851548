using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Reads a player's commands and passes them on to the game, as a phone's screen would:
/// frames N, tap, key NAME, note N, call [Name.]Type.Method args..., scene NAME, screen, quit.
/// </summary>
public static class Host
{
	/// <summary>Where the host prints; the console unless a test points it elsewhere.</summary>
	public static Action<string> output = Console.WriteLine;

	public static void Start()
	{
		Scenes.Register();
		SceneManager.LoadNow("Start");
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return true;

		try
		{
			switch (words[0])
			{
			case "quit":
				return false;
			case "frames":
				Engine.RunFrames(int.Parse(words[1]));
				break;
			case "tap":
				Input.PressMouse(0);
				Engine.RunFrame();
				break;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(words[1], true));
				Engine.RunFrame();
				break;
			case "note":
				int nNum = int.Parse(words[1]);
				RhythmButton button = UnityEngine.Object.FindObjectsOfType<RhythmButton>().First(b => b.nNum == nNum);
				button.OnPointerDown(new PointerEventData(EventSystem.current));
				Engine.RunFrame();
				break;
			case "call":
				Call(words[1], words.Skip(2).ToArray());
				Engine.RunFrame();
				break;
			case "scene":
				SceneManager.LoadScene(words[1]);
				Engine.RunFrame();
				break;
			case "screen":
				Screen();
				break;
			default:
				output("unknown command: " + words[0]);
				break;
			}
		}
		catch (Exception e)
		{
			output("error: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
		}
		return !Application.quitRequested;
	}

	/// <summary>
	/// What a button wired in the scene calls: a public method of the active object of that type
	/// (the top one, or the one of that name given as Name.Type.Method), or a static one.
	/// </summary>
	public static object Call(string target, params string[] args)
	{
		string[] names = target.Split('.');
		Type type = Prefab.FindType(names[names.Length - 2]);
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy)
			.First(m => m.Name == names[names.Length - 1] && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length);
		ParameterInfo[] pars = method.GetParameters();
		object[] values = pars.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		object self = method.IsStatic ? null : UnityEngine.Object.FindObjectsOfType<Component>().Last(c => type.IsInstanceOfType(c) && (names.Length == 2 || c.gameObject.name == names[0]));
		return method.Invoke(self, values);
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static object Convert(string text, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, text, true);
		if (type == typeof(string))
			return text;
		return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Prints the open page and popups, every visible text on them (the characters shown, and the
	/// mesh's vertex count where mesh effects sit on it), the lights, the songs playing, the meshes
	/// drawn and the particle systems playing.
	/// </summary>
	public static void Screen()
	{
		output("scene: " + SceneManager.GetActiveScene().name);
		output("page: " + (UIMgr.single ? UIMgr.single.GetType().Name : "none"));
		output("popups: " + string.Join(", ", UIMgr.listPage.Where(p => p).Select(p => p.GetType().Name)));
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			LimitVisibleCharacters limit = text.GetComponent<LimitVisibleCharacters>();
			string shown = limit && limit.visibleCharacterCount >= 0 ? text.text.Substring(0, Math.Min(limit.visibleCharacterCount, text.text.Length)) : text.text;
			if (text.enabled && shown.Trim().Length > 0)
				output("  " + Path(text.transform) + ": " + shown.Replace("\n", " | ") + (text.GetComponent<BaseMeshEffect>() ? " (mesh: " + text.vertices.Count + " vertices)" : ""));
		}
		foreach (Light light in UnityEngine.Object.FindObjectsOfType<Light>())
			if (light.enabled)
				output("  " + Path(light.transform) + " lights at " + light.intensity.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (source.isPlaying)
				output("  " + Path(source.transform) + " plays " + source.clip.name + " at " + source.time.ToString("0.0", CultureInfo.InvariantCulture) + "s");
		foreach (IGrouping<string, MeshRenderer> meshes in UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.enabled).GroupBy(r => r.gameObject.name))
			output("  drawn: " + meshes.Key + " x" + meshes.Count());
		foreach (IGrouping<string, ParticleSystem> systems in UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Where(p => p.isPlaying).GroupBy(p => Path(p.transform.parent)))
			output("  particles playing: " + systems.Key + " x" + systems.Count());
	}
}
