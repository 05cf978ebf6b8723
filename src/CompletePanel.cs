/*
 * Fills the level-complete screen each time it is enabled, showing the one-based mission number,
 * the target and elapsed times and the reward text. It hides the continue button on the final
 * level and hides the banner ad when the screen is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletePanel : MonoBehaviour {

	public Text levelLabel;
	public GameObject[] tweenStars;
	public Text timeMissionLabel;
	public Text timeTargetLabel;
	public Text rewardReceived;
	public GameObject continueButton;

  void OnEnable()
  {
    // The screen stays untouched if no level has been loaded into GameHud yet.
    if(GameHud.Instance.currentLevel == null)
      return;

		levelLabel.text = "Mission " + (DataManager.Instance.currentLevel + 1);
    timeTargetLabel.text = "Target Time " + Utils.FormatSeconds(GameHud.Instance.currentLevel.timeLevel[0]);
    timeMissionLabel.text = "Mission Time " + Utils.FormatSeconds(GameHud.Instance.levelTime);

		rewardReceived.text = "You won 4000 coins!";
		continueButton.SetActive(!DataManager.Instance.isLastLevel);
  }

  void OnDisable()
  {
    GlobalAdManager.Instance.hideBanner();
  }
}
