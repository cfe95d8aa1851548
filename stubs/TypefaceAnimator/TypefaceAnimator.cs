// Stand-in for the TypefaceAnimator text-animation package: Play runs progress from 0 to 1 over
// duration seconds; at the end it stops and raises onComplete with itself. It changes no text.
using System;
using UnityEngine;

public class TypefaceAnimator : MonoBehaviour
{
	public float duration = 1f;
	public float progress;
	public bool isPlaying { get; private set; }

	/// <summary>Raised when a play reaches its end (not on Stop).</summary>
	public event Action<TypefaceAnimator> onComplete;

	public void Play()
	{
		progress = 0f;
		isPlaying = true;
	}

	public void Stop() { isPlaying = false; }

	void Update()
	{
		if (!isPlaying) return;
		progress = duration > 0f ? Mathf.Min(1f, progress + Time.deltaTime / duration) : 1f;
		if (progress < 1f) return;
		isPlaying = false;
		onComplete?.Invoke(this);
	}
}
