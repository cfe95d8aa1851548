using System;

namespace CALMENO
{
	/// <summary>
	/// Inside namespace CALMENO this hides System.Action, so delegates must be written System.Action.
	/// </summary>
	public enum Action
	{
		eNone,
		eAttack,
		eDefence,
		eLeft,
		eRight
	}
}
