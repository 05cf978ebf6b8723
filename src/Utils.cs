using UnityEngine;
using System;

/// <summary>
/// Helpers of the panels: times as text, and showing or hiding a panel.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Minutes and seconds: 75 gives "1:15".
	/// </summary>
	public static string FormatSeconds(float seconds)
	{
		int s = (int)seconds;
		return s / 60 + ":" + (s % 60).ToString("00");
	}

	public static void setVisibleTween(GameObject target, bool visible)
	{
		playTween(target, visible);
	}

	/// <summary>
	/// Shows or hides the panel; onStart is called before and onFinish after, each with the panel.
	/// </summary>
	public static void playTween(GameObject panel, bool show, Action<GameObject> onStart = null, Action<GameObject> onFinish = null)
	{
		if (onStart != null)
			onStart(panel);
		panel.SetActive(show);
		if (onFinish != null)
			onFinish(panel);
	}
}
