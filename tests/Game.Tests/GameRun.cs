using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example host does, as a new process would, in a data folder of its own,
/// and keeps what the game and the host printed.
/// </summary>
public class GameRun
{
	public readonly List<string> log = new List<string>();
	public readonly string folder;

	public GameRun(string folder = null)
	{
		this.folder = folder ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", this.folder);
		Engine.Reset();
		typeof(AdColony).GetField("OnV4VCResult", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		Info.save = new CALMENO.SaveData();
		Debug.output = log.Add;
		Host.output = log.Add;
		Host.Start();
	}

	public GameRun Run(params string[] commands)
	{
		foreach (string c in commands)
			Assert.True(Host.Execute(c) || c == "quit");
		Assert.DoesNotContain(log, l => l.StartsWith("error:"));
		return this;
	}

	/// <summary>What `screen` prints now.</summary>
	public string Screen()
	{
		int n = log.Count;
		Host.Execute("screen");
		string s = string.Join("\n", log.Skip(n));
		log.RemoveRange(n, log.Count - n);
		return s;
	}

	/// <summary>A first boot through the language popup to the main screen.</summary>
	public GameRun ToMain()
	{
		return Run("frames 240", "call PopupLang.SelectLang 1", "call PopupLang.Confirm", "tap", "frames 2");
	}
}
