/*
 * Shows one island entry as open or locked, depending on how many heart levels have been recorded;
 * it refreshes each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartItem : MonoBehaviour
{
    public int level = 0;
    public bool Locked;
    public bool Used;

    public string IslandName;

    public Button UnlockButton;
    public Text buttonText;
    public Text TitleText;
    public Image LockImage;
    public Image HeartImage;

    void Start()
    {
        TitleText.text = IslandName;
    }

    void OnEnable()
    {
        UpdateItemState();
    }

    public void UpdateItemState()
    {
        // The entry is open when CreatedHeartList has at least level entries, so level 2 needs
        // two; the button stays interactable in both states.
        if (DataController.Instance.CreatedHeartList.Count >= level)
        {
            UnlockButton.interactable = true;
            Locked = false;
            LockImage.enabled = false;
            HeartImage.color = Color.white;
            buttonText.text = IslandName + " 복원";
        }
        else
        {
            UnlockButton.interactable = true;
            Locked = true;
            LockImage.enabled = true;
            HeartImage.color = Color.black;
            buttonText.text = "이전단계 하트 진화 필요";
        }
    }
}
