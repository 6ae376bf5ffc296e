/*
 * Displays one quest row with a localized title, gem reward, progress bar and reward button.
 * Clicking adds RewardGemAmount to the player's gems and reports QuestType through OnGetReward.
 * SetProgressReceived freezes the row so later progress updates are ignored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestListItem : MonoBehaviour {
    public QuestItems QuestType = new QuestItems();
    public Text TitleText;
    public Text ProgressText;
    public Text RewardAmountText;
    public Slider ProgressBarImage;
    public Button RewardButton;
    public int RewardGemAmount;
    public bool ProgressEnded = false;

    public TranslateTextData TitleString;
    public Action<QuestItems> OnGetReward;

    void Start() {
        TitleText.text = TextDataManager.Instance.GetText(TitleString);
        RewardAmountText.text = RewardGemAmount.ToString();
    }

    void Update() {

    }

    public void SetProgressBarValue(float value, float total) {
        if (ProgressEnded) return;
        ProgressBarImage.value = value / total;
        ProgressText.text = value.ToString() + " / " + total.ToString();
        // Uses exact equality, so only a value equal to total enables the reward; 9 of 10 keeps
        // the button disabled.
        if (value == total) {
            RewardButton.interactable = true;
        } else {
            RewardButton.interactable = false;
        }
    }

    public void SetProgressReceived() {
        ProgressEnded = true;
        ProgressBarImage.value = 1;
        ProgressText.text = TextDataManager.Instance.GetText("UI_QUEST_REWARD_RECEIVED");
        RewardButton.interactable = false;
    }

    public void OnClick() {
        AudioManager.Instance.PlaySFX(SFX.GetGem);
        DataController.Instance.Gem += RewardGemAmount;
        RewardButton.interactable = false;

        // The reward is added before listeners are notified, and the button stays disabled after
        // the click.
        if(OnGetReward != null) OnGetReward(QuestType);
    }
}
