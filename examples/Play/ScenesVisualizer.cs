using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The rhythm tool's demo scene: a visualizer that plays its songs in turn and draws a line for
	/// each onset (N skips a song, Escape signs out and quits), and the basic and data demos, each
	/// with a rhythm tool and a song of its own. The sign-in manager is kept from the boot scene; the
	/// one here takes over only when the scene is the first one loaded.
	/// </summary>
	static void BuildVisualizer()
	{
		Make<GPGSMgr>();

		// The line prefab: an asset outside the scene holding a mesh renderer.
		GameObject goLine = Prefab.Blank(typeof(MeshRenderer));
		goLine.name = "Line";

		Make<VisualizerController>(setup: v =>
		{
			v.rhythmTool = v.gameObject.AddComponent<RhythmTool>();
			v.audioClips = new List<AudioClip> { Song("Visual1", 3f, 120f), Song("Visual2", 3f, 150f), Song("Visual3", 3f, 90f) };
			v.linePrefab = goLine;
		});
		Make<BasicController>(setup: c =>
		{
			c.rhythmTool = c.gameObject.AddComponent<RhythmTool>();
			c.audioClip = Song("Basic", 4f);
		});
		Make<DataController>(setup: c =>
		{
			c.rhythmTool = c.gameObject.AddComponent<RhythmTool>();
			c.audioClip = Song("Data", 4f);
		});
	}
}
