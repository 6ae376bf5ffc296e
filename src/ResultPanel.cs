/*
 * Shows the mini-game result. OnGameOver turns the score into a reward, adds it to healing power
 * or gems and prints it. Update rechecks once a second whether plays remain, which decides whether
 * the retry button is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour
{
    public Image BackLightImage;
    public Text RewardText;
    public Button RetryButton;

    public float LightRotationSpeed = 10.0f;
    public int MiniGameNumber = 1;
    public AssetType RewardType;
    public int PlayCountRemain;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private float delta = 0f;
    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;
        // delta resets to 0 instead of subtracting 1, so the check runs about once per second with
        // no catch-up.
        if (delta >= 1f)
        {
            delta = 0f;
            CheckMiniGamePlayCount();
        }
    }

    public bool CheckMiniGamePlayCount()
    {
        PlayCountRemain = DataController.GetMiniGamePlayCount(MiniGameNumber);
        if (PlayCountRemain > 0)
        {
            RetryButton.interactable = true;
        }
        else
        {
            RetryButton.interactable = false;
        }

        // Always false; the shown caller ignores it and relies only on the button update.
        return false;
    }

    public void OnGameOver(int score)
    {
        gameObject.SetActive(true);
        AudioManager.Instance.PlaySFX(SFX.MiniGameOver, 1.0f);
        var rewardCount = 0.0;
        CheckMiniGamePlayCount();
        if (RewardType == AssetType.HealingPower)
        {
            rewardCount = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) * score;
            DataController.Instance.HealingPower += rewardCount;
        }
        else
        {
            // Integer division happens before the double conversion: a score of 14 gives 2 gems,
            // and a score of 4 gives none.
            rewardCount = score / 5;
            DataController.Instance.Gem += (int)rewardCount;
        }
        RewardText.text = TextDataManager.Instance.GetText(new TranslateTextData("UI_TEXT_GAME_RESULT_REWARD", BigNumber.NumberFormat(rewardCount)));
    }

    public void ReturnToMain()
    {
        SceneManager.LoadScene("Game");
    }

    public void Retry()
    {
        // Reloads the current scene, so the mini-game starts over from its Start methods.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
