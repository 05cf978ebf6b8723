/*
 * Sets up the fail screen when it is shown, with the target time and a title picked by GameHud's
 * fail reason. Every frame it shows the first continue button only when the player has passed a
 * checkpoint and a rewarded video is ready, and it keeps the second button hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailPanel : MonoBehaviour {

	public Text timeTargetLabel;
  public Text titleLabel;
  public GameObject continueButton;
  public GameObject continueButton2;
  readonly string[] titleStrings = new string[]{"You crashed!","Time over!", "Busted!", "Cargo Dropped!"};

  void OnEnable()
  {
		timeTargetLabel.text = LocalDataManager.Instance.localizedText("TargetTime", false) + " " + Utils.FormatSeconds(GameHud.Instance.currentLevel.timeLevel[0]);
    // failReasonIndex must be 0 to 3; setContinueFailPanel passes 0 for a collision and 1 for time
    // running out.
    titleLabel.text = titleStrings[GameHud.Instance.failReasonIndex];
  }

  protected void Update()
  {
    if(LevelContainer.Instance.currentLevel.currentSpotIndex <= 0)
    {
      continueButton.SetActive(false);
      continueButton2.SetActive(false);
    }
    else
    {
      continueButton2.SetActive(false);
      continueButton.SetActive(GlobalAdManager.Instance.hasVideo("rewardedVideo"));
    }
  }


}
