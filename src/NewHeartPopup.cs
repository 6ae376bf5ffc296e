/*
 * Pops up a notice for a newly reached heart level, showing its sprite and a localized title, and
 * lets the player create the matching island or dismiss it. Show stores the level in currentID,
 * and MakeIsland later passes that value to FindAndMakeIsle, so Show must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewHeartPopup : MonoBehaviour {
    public Animator anim;
    public Image heartImage;
    public Text TitleText;
    public TranslateTextData newHeartText;
    public HeartIslandListView heartIslandListView;

    int currentID = -1;

    public void Show(int heartLevel) {
        AudioManager.Instance.PlaySFX(SFX.CreateEventPopup);
        gameObject.SetActive(true);

        currentID = heartLevel;

        var data = HeartIslandDataManager.Instance.GetHeartIslandData(heartLevel);

        // The sprite name is the prefix plus the level as two digits, so level 7 gives the suffix
        // "07".
        heartImage.sprite = SpriteData.Instance.GetSprite(HeartObject.HeartObjectNameStarts + heartLevel.ToString("D2"));
        newHeartText.SetUp(newHeartText.StringID, data.ItemTitle);
        TitleText.text = TextDataManager.Instance.GetText(newHeartText);
    }

    public void MakeIsland() {
        AudioManager.Instance.PlaySFX(SFX.Button);
        heartIslandListView.FindAndMakeIsle(currentID);
        OnEnd();
    }

    public void Close() {
        AudioManager.Instance.PlaySFX(SFX.Button);
        gameObject.SetActive(false);
    }

    public void OnEnd() {
        gameObject.SetActive(false);
    }
}
