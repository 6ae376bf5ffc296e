/*
 * Drives one entry in the skin shop list: it shows a skin's name, price, reward and lock state,
 * and either applies the skin or sells it for gems. Ownership is kept in
 * DataController.Instance.SkinBuyData as one bit per SkinID and is written to PlayerPrefs on
 * purchase. Refresh picks one of four looks (selected, owned, for sale, locked by hug level) and
 * runs after Start, after a purchase, and whenever SkinListManager calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkinListItem : MonoBehaviour
{
    public Text TitleText;
    public Image SkinPreviewImage;
    public Image LockerImage;
    public Button SkinSelectButton;
    public GameObject PriceInfoObject;
    public GameObject RewardObject;
    public Text RewardText;
    public Text PriceText;
    public Text ApplyText;
    public Sprite[] ButtonSprites;
    public TranslateTextData SkinName;
    /// <summary>
    /// Raised after an owned skin is applied; SkinListManager subscribes RefreshList so the
    /// previously selected entry drops its selected look.
    /// </summary>
    public Action OnApplySkin;

    private string translatedName;
    public int SkinID;
    public int SkinPrice;
    public int RequiredHugLevel;
    public int BonusAmount;
    public bool IsPurchased
    {
        get
        {
            return CheckSkinPurchased(SkinID);
        }
    }

    // Use this for initialization
    public void Start()
    {
        LockerImage.gameObject.SetActive(false);
        translatedName = TextDataManager.Instance.GetText(SkinName);
        TitleText.text = translatedName;
        Refresh();
    }

    /// <summary>
    /// Refresh makes the button non-interactable for locked and currently selected entries, so
    /// clicks come from owned or for-sale entries.
    /// </summary>
    public void OnClick()
    {
        if (IsPurchased)
        {
            //스킨 선택
            SkinManager skinM = GameObject.Find("Player").GetComponent<SkinManager>();
            // The SkinManager is looked up at click time on the scene object named Player, so that
            // object must exist and carry the component.
            skinM.ApplySkin(SkinID);

            if (OnApplySkin != null)
            {
                OnApplySkin();
            }
        }
        else
        {
            if (DataController.Instance.Gem >= SkinPrice)
            {
                GameUI.Instance.yesnoDialog.SetupDialog(TextDataManager.Instance.GetText("UI_MENU_SKINSHOP"),
                    TextDataManager.Instance.GetText("UI_TITLE_NEW_SKIN_PURCHASED"), string.Empty, string.Empty);
                GameUI.Instance.yesnoDialog.Show(ProceedWithPurchase);
            } else
            {
                GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_TEXT_NOT_ENOUGH_GEM"), 3f);
            }
        }

    }

    void ProceedWithPurchase()
    {
        DataController.Instance.Gem -= SkinPrice;

        PurchaseSkin(SkinID);

        Refresh();
        // This is the same product shown on the reward label in Refresh, so the granted healing
        // power matches the figure the player saw; e.g. power 120 and BonusAmount 10 add 1200.
        var hpValue = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) * BonusAmount;
        var challengePointFormated = BigNumber.NumberFormat(hpValue, 0);
        DataController.Instance.HealingPower += hpValue;
        AudioManager.Instance.PlaySFX(SFX.OnUpgrade);

    }

    /// <summary>
    /// Tests bit SkinID of the mask; e.g. SkinBuyData 5 (binary 101) marks IDs 0 and 2 as owned, so
    /// ID 1 gives 5 &amp; 2 = 0 and false.
    /// </summary>
    private bool CheckSkinPurchased(int id)
    {
        return (DataController.Instance.SkinBuyData & (1 << id)) > 0 ? true : false;

    }

    /// <summary>
    /// Stores the whole mask, not just this bit, so ownership survives restarts; buying an owned ID
    /// again leaves the mask unchanged.
    /// </summary>
    public void PurchaseSkin(int id)
    {
        DataController.Instance.SkinBuyData |= (1 << id);
        PlayerPrefs.SetInt(DataController.SkinBuyDataName, DataController.Instance.SkinBuyData);
    }

    /// <summary>
    /// ButtonSprites is read at index 0 for an active button, 1 for the selected skin and 2 for a
    /// locked one, so it needs at least three entries.
    /// </summary>
    public void Refresh()
    {
        if (CheckSkinPurchased(SkinID))
        {
            ApplyText.gameObject.SetActive(true);
            PriceInfoObject.SetActive(false);
            RewardObject.SetActive(false);

            if (DataController.Instance.CurrentSkinID == SkinID)
            {
                ApplyText.text = TextDataManager.Instance.GetText("UI_TEXT_SELECTED_SKIN");
                SkinSelectButton.interactable = false;
                SkinSelectButton.image.sprite = ButtonSprites[1];
            }
            else
            {
                ApplyText.text = TextDataManager.Instance.GetText("UI_TEXT_APPLY_SKIN");
                SkinSelectButton.interactable = true;
                SkinSelectButton.image.sprite = ButtonSprites[0];
            }
        }
        else
        {
            // Unowned skins become buyable once the hug power upgrade level reaches
            // RequiredHugLevel; below that the preview is dimmed to half-transparent black and the
            // lock icon is shown.
            if(RequiredHugLevel <= DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel))
            {
                SkinSelectButton.interactable = true;
                PriceInfoObject.SetActive(true);
                PriceText.text = SkinPrice.ToString();
                ApplyText.gameObject.SetActive(false);
                RewardObject.SetActive(true);

                // Overwrites the first translation parameter and re-renders, so RewardText needs a
                // TranslateUIText whose Params has at least one slot.
                RewardText.GetComponent<TranslateUIText>().textData.Params[0] =
                BigNumber.NumberFormat(DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) * BonusAmount, 0);
                RewardText.GetComponent<TranslateUIText>().Refresh();
                SkinPreviewImage.color = Color.white;
                LockerImage.gameObject.SetActive(false);
                SkinSelectButton.image.sprite = ButtonSprites[0];
            }
            else
            {
                SkinSelectButton.interactable = false;
                PriceInfoObject.SetActive(false);
                PriceText.text = SkinPrice.ToString();
                ApplyText.gameObject.SetActive(true);
                ApplyText.text = TextDataManager.Instance.GetText(new TranslateTextData("UI_LOCKED_BY_HUGLEVEL", new string[] { RequiredHugLevel.ToString() }));
                SkinSelectButton.image.sprite = ButtonSprites[2];
                SkinPreviewImage.color = new Color(0, 0, 0, 0.5f);
                LockerImage.gameObject.SetActive(true);
                RewardObject.SetActive(false);
            }
        }
    }
}
