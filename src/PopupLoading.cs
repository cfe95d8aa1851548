/*
 * Scene transition overlay that fades in over about one second, loads the scene asynchronously,
 * fades back out and then destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALMENO;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class PopupLoading: UIPage
{
	public CanvasGroup cg;
	public static PopupLoading obj = null;

	protected override void Awake()
	{
		base.Awake();
		obj = this;
		// The overlay survives the scene load so it can fade out over the new scene.
		DontDestroyOnLoad(gameObject);

		cg.alpha = 0f;
	}

	public void LoadScene(string strName)
	{
		StartCoroutine(Work(strName));
	}

	IEnumerator Work(string strName)
	{
		float fRate = 0f;
		while (true)
		{
			fRate = Mathf.Clamp(fRate + Time.deltaTime, 0f, 1f);
			cg.alpha = fRate;
			if (fRate == 1f)
				break;

			yield return null;
		}

		// Waits until the scene has finished loading before the fade-out starts.
		yield return SceneManager.LoadSceneAsync(strName);

		fRate = 0f;
		while (true)
		{
			fRate = Mathf.Clamp(fRate + Time.deltaTime, 0f, 1f);
			cg.alpha = 1f - fRate;
			if (fRate == 1f)
				break;

			yield return null;
		}

		Destroy(gameObject);
	}
}
