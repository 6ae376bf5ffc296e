/*
 * A two-button on/off toggle. StateChange records the state, swaps sprites, colors and heights so
 * the chosen button looks active, and fires the matching inspector event. The click handlers call
 * StateChange and then raise the code-side OnPositive or OnNegative event, so setting the state
 * from code fires only the inspector events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class SwitchButtonEvent : UnityEvent
{
}

public class SwitchButton : MonoBehaviour
{
    public Button OnButton;
    public Text OnButtonText;
    public Button OffButton;
    public Text OffButtonText;
    public Color ActiveButtonColor;
    public Color DeactiveButtonColor;
    public Color ActiveTextColor;
    public Color DeactiveTextColor;

    public int OnStateHeight;
    public int OffStateHeight;

    public Sprite[] ButtonSprites;

    /// <summary>
    /// Fired by StateChange on every call, including repeated calls with an unchanged state.
    /// </summary>
    public SwitchButtonEvent OnPositiveClick;
    public SwitchButtonEvent OnNegativeClick;

    public event System.Action OnPositive;
    public event System.Action OnNegative;

    bool state = true;

    public bool State
    {
        get
        {
            return state;
        }
    }
	// Use this for initialization
	public void Start ()
    {
        // Creates empty events when none were serialized, so StateChange can invoke them without
        // null checks.
        if(OnPositiveClick == null)
        {
            OnPositiveClick = new SwitchButtonEvent();
        }

        if(OnNegativeClick == null)
        {
            OnNegativeClick = new SwitchButtonEvent();
        }
	}

    /// <summary>
    /// ButtonSprites[1] is the active sprite and [0] the inactive one; the active button takes
    /// OnStateHeight and the other takes OffStateHeight, while both keep their width.
    /// </summary>
    public void StateChange(bool _state)
    {
        state = _state;

        if(_state)
        {
            OnButton.image.sprite = ButtonSprites[1];
            OnButton.image.color = ActiveButtonColor;
            OnButtonText.color = ActiveTextColor;
            OnButton.GetComponent<RectTransform>().sizeDelta = new Vector2(OnButton.GetComponent<RectTransform>().sizeDelta.x, OnStateHeight);

            OffButton.image.sprite = ButtonSprites[0];
            OffButton.image.color = DeactiveButtonColor;
            OffButtonText.color = DeactiveTextColor;
            OffButton.GetComponent<RectTransform>().sizeDelta = new Vector2(OffButton.GetComponent<RectTransform>().sizeDelta.x, OffStateHeight);

            OnPositiveClick.Invoke();
        }
        else
        {
            OnButton.image.sprite = ButtonSprites[0];
            OnButton.image.color = DeactiveButtonColor;
            OnButtonText.color = DeactiveTextColor;
            OnButton.GetComponent<RectTransform>().sizeDelta = new Vector2(OnButton.GetComponent<RectTransform>().sizeDelta.x, OffStateHeight);

            OffButton.image.sprite = ButtonSprites[1];
            OffButton.image.color = ActiveButtonColor;
            OffButtonText.color = ActiveTextColor;
            OffButton.GetComponent<RectTransform>().sizeDelta = new Vector2(OffButton.GetComponent<RectTransform>().sizeDelta.x, OnStateHeight);

            OnNegativeClick.Invoke();
        }
    }

    /// <summary>
    /// StateChange runs first so OnPositive listeners already see the updated State.
    /// </summary>
    public void OnButtonClick()
    {
        StateChange(true);
        
        if(OnPositive != null)
        {
            OnPositive();
        }
    }

    public void OffButtonClick()
    {
        StateChange(false);

        if (OnNegative != null)
        {
            OnNegative();
        }
    }
}
