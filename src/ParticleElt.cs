/*
 * Groups several particle systems so they start and stop together, switching each one's emission
 * on or off along with playback. The emission modules are cached once in Awake, so ps is read
 * again by Play and Stop but emm is not rebuilt.
 */
using UnityEngine;

public class ParticleElt : MonoBehaviour {
	public ParticleSystem[] ps;
    public ParticleSystem.EmissionModule[] emm;
	void Awake () {
        emm = new ParticleSystem.EmissionModule[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            // EmissionModule is a handle, so setting enabled on this cached copy changes the
            // particle system itself.
            emm[i] = ps[i].emission;
        }
	}
	
	public void Play()
    {
        for (int i = 0; i < emm.Length; i++)
            emm[i].enabled = true;
        for (int i = 0; i < ps.Length; i++)
            ps[i].Play();
    }
    public void Stop()
    {
        for (int i = 0; i < ps.Length; i++)
            ps[i].Stop();
        for (int i = 0; i < emm.Length; i++)
            emm[i].enabled = false;
    }

}
