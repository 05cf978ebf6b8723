using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The craft's controls, read through the Horizontal and Vertical axes.
/// </summary>
public class GameController : CustomUnitySingleton<GameController>
{
	/// <summary>
	/// Each run starts with the stick centred and the throttle at rest.
	/// </summary>
	public void initialize()
	{
		CrossPlatformInputManager.SetAxis("Horizontal", 0);
		CrossPlatformInputManager.SetAxis("Vertical", 0);
	}
}
