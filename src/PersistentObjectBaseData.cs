using System;

/// <summary>
/// The saved progress every game keeps: the coins, and whether the player has bought anything.
/// </summary>
[Serializable]
public class PersistentObjectBaseData
{
	public int diamonds;
	public bool analyticsUserType;
}
