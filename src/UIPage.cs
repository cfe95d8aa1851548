using UnityEngine;

/// <summary>
/// The base of every page and popup. A popup's canvas is sorted above the page below it when
/// UIMgr.AddPage opens it.
/// </summary>
public class UIPage : MonoBehaviour
{
	public Canvas canvas;

	/// <summary>
	/// The popup on top of the stack, or the scene's page when no popup is open.
	/// </summary>
	public static UIPage focused
	{
		get { return UIMgr.listPage.Count > 0 ? UIMgr.listPage[UIMgr.listPage.Count - 1] : UIMgr.single; }
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
	}
}
