/*
 * Makes a sibling Light flicker by reading its intensity once in Awake, then setting it each frame
 * from Perlin noise while flicker is on.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {
    private float baseIntensity;
    private Light lightComp;
    public bool flicker = true;
    public float flickerIntensity = 0.5f;

    // Use this for initialization
    void Awake() {
        lightComp = gameObject.GetComponent<Light>();
        baseIntensity = lightComp.intensity;
    }

    // Update is called once per frame
    void Update() {
        if (flicker) {
            float noise = Mathf.PerlinNoise(Random.Range(0.0f, 1000.0f),
                                                Time.time);
            // With base 2 and flickerIntensity 0.5, intensity stays between 1.5 and 2.
            lightComp.intensity = Mathf.Lerp(
                        baseIntensity - flickerIntensity, baseIntensity, noise);
        }
    }
}
