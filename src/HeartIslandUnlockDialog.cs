/*
 * Event popup with a picture and two titles: the overload with arguments caches the strings and
 * sets the sprite, then the parameterless overload writes the strings to the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartIslandUnlockDialog : MonoBehaviour
{
    public Text PopupTitleText;
    public Text TitleText;
    public Text ExplainText;
    public Text ButtonText;

    public Image dialogImage;
    string PopupTitleString;
    string TitleString;
    string ExplainString;
    string ButtonString;

    public void SetUpDialog()
    {
        PopupTitleText.text = PopupTitleString;
        TitleText.text = TitleString;
    }

    public void SetUpDialog(Sprite image, string popupTitle, string contentTitle)
    {
        PopupTitleString = popupTitle;
        TitleString = contentTitle;

        dialogImage.sprite = image;
        SetUpDialog();
    }

    public void Show()
    {
        AudioManager.Instance.PlaySFX(SFX.CreateEventPopup, 1.0f);
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        AudioManager.Instance.PlaySFX(SFX.Button, 1.0f);
        gameObject.SetActive(false);
        // Closing hides both this dialog and its parent object.
        transform.parent.gameObject.SetActive(false);
    }
}
