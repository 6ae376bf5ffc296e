/*
 * Two-button confirmation dialog. SetupDialog fills its texts, Show subscribes the callbacks and
 * activates it, and a click closes it before running the captured callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class YesNoDialog : MonoBehaviour
{
    public GameObject DialogGameObject;
    public Text TitleText;
    public Text ContentText;
    public Text OKText;
    public Text NoText;


    public event Action OnPositiveClick;
    public event Action OnNegativeClick;

    public void SetupDialog(string title, string content, string yes = "", string no = "")
    {
        TitleText.text = title;
        ContentText.text = content;
        // Empty strings fall back to the localized OK and No texts; null is not treated as empty
        // and is assigned as given.
        if (yes == string.Empty)
            OKText.text = TextDataManager.Instance.GetText("UI_OK");
        else
            OKText.text = yes;

        if (no == string.Empty)
            NoText.text = TextDataManager.Instance.GetText("UI_NO");
        else
            NoText.text = no;

    }

    public void OnYesClick()
    {
        // The handler is captured first because CloseDialog clears the event.
        Action callback = OnPositiveClick;
        CloseDialog();
        if (callback != null)
            callback();
    }
    public void OnNoClick()
    {
        Action callback = OnNegativeClick;
        CloseDialog();
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Both handlers are cleared on close, before the clicked one runs, so each callback passed to
    /// Show fires at most once and may show this dialog again.
    /// </summary>
    public void CloseDialog()
    {
        OnPositiveClick = null;
        OnNegativeClick = null;
        gameObject.SetActive(false);
    }

    public void Show(Action OKCallback, Action NoCallback = null)
    {
        // Handlers are added, so two Show calls without a close in between run both callbacks on
        // one click. A null NoCallback adds nothing.
        OnPositiveClick += OKCallback;
        OnNegativeClick += NoCallback;
        gameObject.SetActive(true);
    }
}
