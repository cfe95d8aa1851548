using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rhythm visualizer scene, played through the host, and the text, light and particle effects.</summary>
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
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void OutlineAndSoftShadowComputeTheirVerticesAroundTheText()
	{
		new GameRun();
		Text text = Scenes.Make<Text>("Title");
		ToJOutline outline = text.gameObject.AddComponent<ToJOutline>();
		outline.effectDistance = new Vector2(2f, 3f);
		outline.enabled = false;
		text.text = "AB";
		List<UIVertex> plain = text.vertices.ToList();
		Assert.Equal(12, plain.Count);
		outline.enabled = true;
		text.SetVerticesDirty();

		// Four copies moved diagonally in the outline colour, then the text itself on top.
		Vector2[] outlineOffsets = { new Vector2(2, 3), new Vector2(2, -3), new Vector2(-2, 3), new Vector2(-2, -3), Vector2.zero };
		AssertLayers(text.vertices, plain, outlineOffsets, new Color32(0, 0, 0, 128));

		Text shadowed = Scenes.Make<Text>("Subtitle");
		SoftShadow soft = shadowed.gameObject.AddComponent<SoftShadow>();
		soft.blurSpread = 2f;
		shadowed.text = "A B";

		// Nine shadows at a quarter of the alpha, spread round the shadow's place by blurSpread, then the text.
		List<Vector2> softOffsets = new List<Vector2> { new Vector2(1, -1) };
		for (int x = -1; x <= 1; x++)
			for (int y = -1; y <= 1; y++)
				if (x != 0 || y != 0)
					softOffsets.Add(new Vector2(1 + 2 * x, -1 + 2 * y));
		softOffsets.Add(Vector2.zero);
		soft.enabled = false;
		shadowed.SetVerticesDirty();
		List<UIVertex> plainShadowed = shadowed.vertices.ToList();
		soft.enabled = true;
		shadowed.SetVerticesDirty();
		AssertLayers(shadowed.vertices, plainShadowed, softOffsets.ToArray(), new Color32(0, 0, 0, 32));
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
		GameRun g = new GameRun();
		Typewriter typer = null;
		LightFlicker flicker = null;
		ParticleElt particles = null;
		Engine.Build(() =>
		{
			typer = Scenes.Make<Typewriter>("Story");
			flicker = Scenes.Make<LightFlicker>("Torch", setup: f => f.gameObject.AddComponent<Light>().intensity = 2f);
			particles = Scenes.Make<ParticleElt>("Sparks");
		});
		typer.GetComponent<Text>().text = "Hello";
		LimitVisibleCharacters limit = typer.GetComponent<LimitVisibleCharacters>();
		Light light = flicker.GetComponent<Light>();
		HashSet<float> intensities = new HashSet<float>();
		for (int i = 0; i < 15; i++)
		{
			g.Run("frames 1");
			intensities.Add(light.intensity);
		}
		Assert.Equal(2, limit.visibleCharacterCount);
		Assert.True(intensities.Count > 5);
		Assert.All(intensities, f => Assert.InRange(f, 1.5f, 2f));
		g.Run("frames 12");
		Assert.Equal(4, limit.visibleCharacterCount);
		g.Run("frames 18");
		Assert.InRange(limit.visibleCharacterCount, 0, 2);

		flicker.flicker = false;
		float still = light.intensity;
		g.Run("frames 5");
		Assert.Equal(still, light.intensity);

		particles.Play();
		Assert.All(particles.ps, ps => Assert.True(ps.isPlaying && ps.emission.enabled));
		particles.Stop();
		Assert.All(particles.ps, ps => Assert.False(ps.isPlaying || ps.emission.enabled));
	}
}
