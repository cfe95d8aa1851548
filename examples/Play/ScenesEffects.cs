using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The text and light effects and the particles, each on an object of its own: a title with an
	/// outline and a soft shadow, a text typed out by a typewriter, a flickering light and a
	/// particle element (call ParticleElt.Play or Stop).
	/// </summary>
	static void BuildEffects()
	{
		Make<Text>("Title", setup: t =>
		{
			t.gameObject.AddComponent<ToJOutline>().effectDistance = new Vector2(2f, 3f);
			t.gameObject.AddComponent<SoftShadow>().blurSpread = 2f;
			t.text = "Beat";
		});
		Make<Typewriter>("Story", setup: t => t.GetComponent<Text>().text = "Hello");
		Make<LightFlicker>("Torch", setup: f => f.gameObject.AddComponent<Light>());
		Make<ParticleElt>("Sparks");
	}
}
