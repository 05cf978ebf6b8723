using UnityEngine;
using System;

/// <summary>
/// Shows one screen at a time and, over it, one current panel.
/// </summary>
public class UserInterface : CustomUnitySingleton<UserInterface>
{
	/// <summary>
	/// Indexed by ScreenName.
	/// </summary>
	public GameObject[] screens;
	public GameObject storePanel;
	public GameObject levelSelect;
	private GameObject currentPanel;

	/// <summary>
	/// Closes the panel left open, so that a screen starting anew shows only its own.
	/// </summary>
	public void setPanelEnabled()
	{
		goToPanel(null);
	}

	public void setBasePanel(GameObject panel)
	{
		goToPanel(panel);
	}

	public void setNewBasePanel(GameObject panel, Action callback)
	{
		goToPanel(panel);
		if (callback != null)
			callback();
	}

	public void goToPanel(GameObject panel)
	{
		if (currentPanel != null)
			currentPanel.SetActive(false);
		currentPanel = panel;
		if (panel != null)
			panel.SetActive(true);
	}

	public bool isPanelActive(GameObject panel)
	{
		return currentPanel == panel;
	}

	/// <summary>
	/// Changing to the screen already shown starts it anew.
	/// </summary>
	public void changeScreen(ScreenName screen, GameObject panel, Action callback)
	{
		foreach (GameObject s in screens)
			s.SetActive(false);
		screens[(int)screen].SetActive(true);
		if (panel != null)
			goToPanel(panel);
		if (callback != null)
			callback();
	}
}
