using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rhythm visualizer scene and the Effects scene (text, light and particle effects), played through the host.</summary>
public class EffectsTests
{
	static GameObject[] Lines()
	{
		return Object.FindObjectsOfType<MeshRenderer>().Select(r => r.gameObject).Where(go => go.name == "Line").ToArray();
	}

	[Fact]
	public void VisualizerPlaysSongsInTurnDrawsOnsetLinesThatPassSkipsOnNAndSignsOutOnEscape()
	{
		GameRun g = new GameRun().Run("frames 30", "scene Visualizer", "frames 5");
		VisualizerController v = Object.FindObjectOfType<VisualizerController>();
		AudioSource music = v.rhythmTool.audioSource;
		Assert.Equal("Visual1", music.clip.name);
		Assert.True(music.isPlaying);
		Assert.True(Object.FindObjectOfType<BasicController>().rhythmTool.audioSource.isPlaying);
		Assert.True(Object.FindObjectOfType<DataController>().rhythmTool.audioSource.isPlaying);

		// Three trackers and a line for each onset ahead; a line moves towards the trackers and goes once played.
		GameObject[] lines = Lines();
		Assert.True(lines.Length > 3 + 6);
		GameObject last = lines.Last();
		float x = last.transform.position.x;
		g.Run("frames 60");
		Assert.True(last.transform.position.x < x);
		Assert.Contains(lines, line => line == null);

		// The song ends and the next plays; N skips to the one after, its lines gone with it.
		g.Run("frames 150");
		Assert.Equal("Visual2", music.clip.name);
		lines = Lines();
		Assert.True(lines.Length > 3 + 6);
		g.Run("key N", "frames 1");
		Assert.Equal("Visual3", music.clip.name);
		Assert.All(lines.Skip(3), line => Assert.True(line == null));
		g.Run("key N", "frames 2");
		Assert.Equal("Visual1", music.clip.name);

		Assert.True(Social.localUser.authenticated);
		Assert.False(Host.Execute("key Escape"));
		Assert.Contains("[Sign-in] Player signed out", g.log);
	}

	[Fact]
	public void OutlineAndSoftShadowComputeTheirVerticesAroundTheText()
	{
		GameRun g = new GameRun().Run("scene Effects");
		Assert.Contains("  Title: Beat (mesh: 336 vertices)", g.Screen().Split('\n'));
		Text text = Object.FindObjectOfType<ToJOutline>().GetComponent<Text>();
		ToJOutline outline = text.GetComponent<ToJOutline>();
		SoftShadow soft = text.GetComponent<SoftShadow>();
		outline.enabled = soft.enabled = false;
		text.SetVerticesDirty();
		List<UIVertex> plain = text.vertices.ToList();
		Assert.Equal(24, plain.Count);

		// Four copies moved diagonally in the outline colour, then the text itself on top.
		outline.enabled = true;
		text.SetVerticesDirty();
		Vector2[] outlineOffsets = { new Vector2(2, 3), new Vector2(2, -3), new Vector2(-2, 3), new Vector2(-2, -3), Vector2.zero };
		AssertLayers(text.vertices, plain, outlineOffsets, new Color32(0, 0, 0, 128));

		// Nine shadows at a quarter of the alpha, spread round the shadow's place by blurSpread, then the text.
		List<Vector2> softOffsets = new List<Vector2> { new Vector2(1, -1) };
		for (int x = -1; x <= 1; x++)
			for (int y = -1; y <= 1; y++)
				if (x != 0 || y != 0)
					softOffsets.Add(new Vector2(1 + 2 * x, -1 + 2 * y));
		softOffsets.Add(Vector2.zero);
		outline.enabled = false;
		soft.enabled = true;
		text.SetVerticesDirty();
		AssertLayers(text.vertices, plain, softOffsets.ToArray(), new Color32(0, 0, 0, 32));
	}

	static void AssertLayers(List<UIVertex> verts, List<UIVertex> plain, Vector2[] offsets, Color32 shadow)
	{
		Assert.Equal(plain.Count * offsets.Length, verts.Count);
		for (int layer = 0; layer < offsets.Length; layer++)
			for (int i = 0; i < plain.Count; i++)
			{
				UIVertex v = verts[layer * plain.Count + i];
				Assert.Equal(plain[i].position + (Vector3)offsets[layer], v.position);
				Assert.Equal(layer == offsets.Length - 1 ? plain[i].color : shadow, v.color);
			}
	}

	[Fact]
	public void TypewriterTypesAndStartsAgainLightFlickersAndParticlesTurnOnAndOff()
	{
		GameRun g = new GameRun().Run("scene Effects");
		Light light = Object.FindObjectOfType<Light>();
		HashSet<float> intensities = new HashSet<float>();
		for (int i = 0; i < 15; i++)
		{
			g.Run("frames 1");
			intensities.Add(light.intensity);
		}
		string[] screen = g.Screen().Split('\n');
		Assert.Contains("  Story: He", screen);
		Assert.Contains("  Torch lights at " + light.intensity.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), screen);
		Assert.True(intensities.Count > 5);
		Assert.All(intensities, f => Assert.InRange(f, 0.5f, 1f));
		g.Run("frames 12");
		Assert.Contains("  Story: Hell", g.Screen().Split('\n'));
		g.Run("frames 18");
		Assert.DoesNotContain("Story: Hell", g.Screen());

		Object.FindObjectOfType<LightFlicker>().flicker = false;
		float still = light.intensity;
		g.Run("frames 5");
		Assert.Equal(still, light.intensity);

		ParticleElt particles = Object.FindObjectOfType<ParticleElt>();
		g.Run("call ParticleElt.Play");
		Assert.Contains("  particles playing: Sparks x10", g.Screen().Split('\n'));
		Assert.All(particles.ps, ps => Assert.True(ps.emission.enabled));
		g.Run("call ParticleElt.Stop");
		Assert.DoesNotContain("particles playing", g.Screen());
		Assert.All(particles.ps, ps => Assert.False(ps.emission.enabled));
	}
}
