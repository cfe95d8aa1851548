// Stand-in for the RhythmTool package (RhythmTool, Analysis): a song is readied with NewSong,
// PreLoad or Repeat and OnReadyToPlay is sent to the tool's object on a later frame, or before
// NewSong or Repeat returns for a clip that PreLoad (on any tool) has analysed; Play plays it
// through the AudioSource on the same object, and OnEndOfSong is sent when it ends. The beat clock
// runs at a set tempo (bpm) on the source's playing time, so it goes faster with the pitch. The
// analyses take per-frame magnitudes and onsets from the clip's samples; beat tracking is not rebuilt.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One band of a song: the magnitude of each analysis frame, smoothed, and its onsets.</summary>
public class Analysis
{
	public string name;
	public float[] magnitude;
	public float[] magnitudeSmooth;
	float[] onsets;

	/// <summary>
	/// Magnitude is the band's energy over a frame, the sum of its squared samples (what the power of
	/// the frame's spectrum sums to), so that it is on a spectrum's scale: a full-scale click gives
	/// tens, as the demo scripts' thresholds expect. An onset is a frame whose magnitude
	/// rises above the previous frame's by more than the threshold; its strength is that rise.
	/// </summary>
	internal Analysis(string name, float[] magnitude, float threshold)
	{
		this.name = name;
		this.magnitude = magnitude;
		int n = magnitude.Length;
		magnitudeSmooth = new float[n];
		onsets = new float[n];
		for (int i = 0; i < n; i++)
		{
			float sum = 0f;
			int count = 0;
			for (int j = i - 2; j <= i + 2; j++)
				if (j >= 0 && j < n) { sum += magnitude[j]; count++; }
			magnitudeSmooth[i] = sum / count;
			float rise = i > 0 ? magnitude[i] - magnitude[i - 1] : magnitude[i];
			onsets[i] = rise > threshold ? rise : 0f;
		}
	}

	public float GetOnset(int frame) { return frame >= 0 && frame < onsets.Length ? onsets[frame] : 0f; }
}

public class RhythmTool : MonoBehaviour
{
	/// <summary>The tempo of the beat clock, in beats a minute at pitch 1.</summary>
	public float bpm = 120f;
	/// <summary>Samples in one analysis frame.</summary>
	public int frameLength = 1024;
	/// <summary>The rise of a frame's magnitude over the previous one that makes it an onset.</summary>
	public float onsetThreshold = 0.05f;

	AudioSource source;
	AudioClip song;
	Analysis[] analyses;
	readonly Dictionary<AudioClip, Analysis[]> cache = new Dictionary<AudioClip, Analysis[]>();
	static readonly HashSet<AudioClip> preloaded = new HashSet<AudioClip>();
	int readyAfterFrame = -1;
	bool songPlaying;

	public AudioSource audioSource
	{
		get
		{
			if (source == null) source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
			return source;
		}
	}

	public Analysis Low { get { return analyses?[1]; } }
	public Analysis Mid { get { return analyses?[2]; } }
	public Analysis High { get { return analyses?[3]; } }

	void Awake() { source = audioSource; }

	/// <summary>Readies the clip; OnReadyToPlay follows at once for a clip that PreLoad has analysed.</summary>
	public void NewSong(AudioClip clip) { Ready(clip, preloaded.Contains(clip)); }

	/// <summary>Readies the clip; OnReadyToPlay follows on a later frame, and the clip is ready at once after, on any tool.</summary>
	public void PreLoad(AudioClip clip)
	{
		Ready(clip, false);
		preloaded.Add(clip);
	}

	public void Repeat(AudioClip clip) { NewSong(clip); }

	/// <summary>Readies the clip (analysing it) and stops what was playing; OnReadyToPlay follows now or on a later frame.</summary>
	void Ready(AudioClip clip, bool now)
	{
		if (clip == null)
		{
			Debug.LogWarning("RhythmTool: no clip");
			return;
		}
		if (songPlaying || audioSource.isPlaying) audioSource.Stop();
		songPlaying = false;
		song = clip;
		if (!cache.TryGetValue(clip, out analyses)) cache[clip] = analyses = Analyse(clip);
		readyAfterFrame = now ? -1 : Time.frameCount;
		if (now) gameObject.SendMessage("OnReadyToPlay", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Plays the readied song from its start.</summary>
	public void Play()
	{
		if (song == null) return;
		AudioSource a = audioSource;
		a.Stop();
		a.clip = song;
		a.Play();
		songPlaying = true;
	}

	public void Stop()
	{
		audioSource.Stop();
		songPlaying = false;
	}

	public void DrawDebugLines() { }

	public int TotalFrames { get { return song == null ? 0 : (song.samples + frameLength - 1) / frameLength; } }

	float FramePosition { get { return song == null || audioSource.clip != song ? 0f : (float)audioSource.timeSamples / frameLength; } }

	public int CurrentFrame { get { return Mathf.Clamp((int)FramePosition, 0, Mathf.Max(0, TotalFrames - 1)); } }

	/// <summary>How far playback is between the current frame and the next, 0 to 1.</summary>
	public float Interpolation { get { float f = FramePosition; return Mathf.Clamp01(f - Mathf.Floor(f)); } }

	/// <summary>1 on a beat, falling towards 0 until the next.</summary>
	public float BeatTimer()
	{
		float beats = audioSource.time * bpm / 60f;
		return 1f - (beats - Mathf.Floor(beats));
	}

	void Update()
	{
		if (readyAfterFrame >= 0 && Time.frameCount > readyAfterFrame)
		{
			readyAfterFrame = -1;
			gameObject.SendMessage("OnReadyToPlay", SendMessageOptions.DontRequireReceiver);
		}
		AudioSource a = audioSource;
		if (songPlaying && !a.isPlaying && !a.loop && a.clip == song && a.time >= song.length - 0.0001f)
		{
			songPlaying = false;
			gameObject.SendMessage("OnEndOfSong", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>All, low (below ~200 Hz), mid and high (above ~2 kHz) bands, split by one-pole filters.</summary>
	Analysis[] Analyse(AudioClip clip)
	{
		int channels = Mathf.Max(1, clip.channels);
		int frames = (clip.samples + frameLength - 1) / frameLength;
		float[][] mags = { new float[frames], new float[frames], new float[frames], new float[frames] };
		float[] buffer = new float[frameLength * channels];
		float kLow = 1f - Mathf.Exp(-2f * Mathf.PI * 200f / Mathf.Max(1, clip.frequency));
		float kMid = 1f - Mathf.Exp(-2f * Mathf.PI * 2000f / Mathf.Max(1, clip.frequency));
		float low = 0f, lowMid = 0f;
		for (int f = 0; f < frames; f++)
		{
			clip.GetData(buffer, f * frameLength);
			int count = Mathf.Min(frameLength, clip.samples - f * frameLength);
			float[] sums = new float[4];
			for (int i = 0; i < count; i++)
			{
				float s = 0f;
				for (int c = 0; c < channels; c++) s += buffer[i * channels + c];
				s /= channels;
				low += (s - low) * kLow;
				lowMid += (s - lowMid) * kMid;
				float mid = lowMid - low, high = s - lowMid;
				sums[0] += s * s;
				sums[1] += low * low;
				sums[2] += mid * mid;
				sums[3] += high * high;
			}
			for (int b = 0; b < 4; b++) mags[b][f] = sums[b];
		}
		return new[]
		{
			new Analysis("All", mags[0], onsetThreshold),
			new Analysis("Low", mags[1], onsetThreshold),
			new Analysis("Mid", mags[2], onsetThreshold),
			new Analysis("High", mags[3], onsetThreshold),
		};
	}
}
