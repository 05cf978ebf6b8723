/*
 * Keeps level progress for a grid of 3 packs by 6 levels, mapping each (pack, level) pair to the
 * flat index pack*6+level in the saved arrays of unlocks, stars and claimed rewards. currentPack
 * and currentLevel select the level being played. levelComplete records stars and unlocks the next
 * flat index, and setNextLevel or setLastLevel move the selection. Level 0 of pack 0 counts as
 * active even when its unlock flag is false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataManager : BaseDataManager
{
	public const int globalMaxPacks = 3;
	public const int levelsPerPack = 6;
	public const int globalTotalLevels = 18;
	/// <summary>
	/// Indexed by currentPack in levelRewarded, so there is one value per pack.
	/// </summary>
	public readonly int[] rewardValues = new int[]{4000,6000,7500};
	internal int defaultScreen = -1;
	internal List<object> sceneParams = new List<object>();
	internal int crosspromotionGameIndex;
	internal bool isMenuActive;     
	internal bool isMoreGamesActive;

  internal int currentPack;   
  internal int currentLevel;   
  internal int currentCar;   
    
  public static new DataManager Instance { get{ return (DataManager)_instance; }}

   public int maxPacks
  {
    get
    {
      return globalMaxPacks;
    }
  }

  public int totalLevels
  {
    get
    {
      return maxPacks*levelsPerPack;
    }
  }

	new public PersistentObjectData persistentObject { get{ return base.persistentObject as PersistentObjectData; }}

	public int maxHealth  {get{return 3;}}

  public int currentLevelNormal
  {
    get
    {
      // Flat index across packs; for example, pack 1 level 2 gives 2 + 6*1 = 8.
      return currentLevel + levelsPerPack * currentPack;      
    }
  }

  public decimal totalStars
  {
    get
    {
      int r = 0;
      for (var i = 0; i < this.totalLevels; i++)
      {
        // Stars of levels that are not playable are left out of the total.
        if(isLevelActive(i / levelsPerPack, i % levelsPerPack))
          r+=persistentObject.starsLevels[i];
      }

      return r;
    }
  }

  public void resetProgress(){
    persistentObject.resetProgress();
  }

  public void levelComplete(int place)
  {
		// Keeps the best star count, so replaying with fewer stars leaves the stored value
		// unchanged.
		persistentObject.starsLevels[currentLevelNormal] = Mathf.Max(place, persistentObject.starsLevels[currentLevelNormal]);



      // For the last level (index 17) this writes slot 18, which exists because the saved arrays
      // are sized one past the level total.
      persistentObject.unlockLevels[currentLevelNormal+1] = true;


  }

  public void setNextLevel()
  {
    // At the end of a non-final pack this wraps to level 0 of the next pack. On the very last
    // level (pack 2, level 5) neither branch runs, so the selection stays where it is.
    if( currentPack < maxPacks - 1 && currentLevel == levelsPerPack-1)
    {
      currentPack++;
      currentLevel = 0;
    }
    else if(currentLevel < levelsPerPack - 1)
    currentLevel++;
  }

  public bool isPackActive(int pack)
  {
    return pack < maxPacks;
  }

  public bool isLevelActive(int pack, int level)
  {
    return (pack == 0 && level == 0) || persistentObject.unlockLevels[pack * levelsPerPack + level];
  }

  /// <summary>
  /// Picks the highest active level, scanning backwards. The search ends at the first level found.
  /// </summary>
  public void setLastLevel()
  {    
    for (int i = maxPacks -1; i >=0; i--)
    {
      if(isPackActive(i))
      {        
        for(int j = levelsPerPack - 1; j >= 0 ; j--)
        {
          if(isLevelActive(i,j))
          {
            currentPack = i;
            currentLevel = j;
            return;
          }
        }
      }
    }
  }

  public void onPurchase()
  {
    if(!persistentObject.analyticsUserType){
      persistentObject.analyticsUserType = true;
      PersistentLocalSingleton<AnalyticsManager>.Instance.SendEventHit("Spender", new Dictionary<string, object>{{"Spender",1}});
    }
  }

  public int getLevelNormal(int i)
  {
    return currentPack * levelsPerPack + i;
  }      

  public bool isLastLevel
  {
    get
    {
      return (currentLevel == levelsPerPack-1) && (currentPack == maxPacks-1);
    }
  }

	/// <summary>
	/// Pays the pack's reward once per level, because isRewardChecked stops replays from paying
	/// again; pack 1 pays 6000 only the first time.
	/// </summary>
	public void levelRewarded () {
		if(!persistentObject.isRewardChecked[currentLevelNormal]){
			persistentObject.isRewardChecked[currentLevelNormal] = true;
			persistentObject.diamonds += rewardValues[currentPack];
		}
	}

	public void unlockLevel(int pack, int level){
		// Unlocking also resets the stored stars of that level to 0.
		persistentObject.starsLevels[pack * levelsPerPack + level] = 0;
		persistentObject.unlockLevels[pack * levelsPerPack + level] = true;
	}

	public void unlockAllLevels(){
		for (int i = 0; i < totalLevels; i++) {
			persistentObject.unlockLevels[i] = true;
		}
	}
}


[Serializable]
public class PersistentObjectData : PersistentObjectBaseData
{
  public bool[] boughtCars = new bool[30];
	/// <summary>
	/// One slot beyond the 18 levels, so index currentLevelNormal+1 stays in range when the last
	/// level completes.
	/// </summary>
	public bool[] unlockLevels = new bool[DataManager.globalTotalLevels+1];
	public int[] starsLevels = new int[DataManager.globalTotalLevels+1];
	public bool[] isRewardChecked = new bool[DataManager.globalTotalLevels+1];
		
	public int steerType = 0;
	public bool cameraType = false;
	public int steerPosition = 1;
	public float steerSensitivity = 0.5f;
	public bool showCompleteTutorial = true;

  /// <summary>
  /// Reallocating the arrays clears unlocks, stars and bought cars, while isRewardChecked and the
  /// settings fields keep their values.
  /// </summary>
  public void resetProgress(){
    this.unlockLevels = new bool[DataManager.globalTotalLevels+1];
    this.starsLevels = new int[DataManager.globalTotalLevels+1];
    this.boughtCars = new bool[30];  
  }
}
