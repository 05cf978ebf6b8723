using UnityEngine;

/// <summary>
/// Holds every mission of the game.
/// </summary>
public class LevelContainer : CustomUnitySingleton<LevelContainer>
{
	/// <summary>
	/// Indexed by DataManager.currentLevelNormal.
	/// </summary>
	public LevelClass[] levels;

	public LevelClass currentLevel
	{
		get { return levels[DataManager.Instance.currentLevelNormal]; }
	}

	public void setActiveMap(GameObject map)
	{
		foreach (LevelClass level in levels)
			level.mapObject.SetActive(false);
		map.SetActive(true);
	}

	public void setActiveLevel(int index)
	{
		for (int i = 0; i < levels.Length; i++)
			levels[i].gameObject.SetActive(i == index);
	}
}
