/*
 * Drives one upgrade button. It reads the item's level, power and cost from DataController and
 * draws the price, next-step amount, MAX or lock text. On click it either runs a one-time purchase
 * or pays Healing Power or Gems and raises the stored level. UpdateState reloads level and power,
 * then calls UpdateUI, which fetches the cost. The lock methods choose which parts are shown and
 * then call UpdateUI as well, so they need Awake to have found the Button first. Listeners learn
 * of changes through OnUpdateUpgrade, OnItemPurchased, OnNotEnoughAsset and OnBeforePurchase.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeButton : MonoBehaviour
{
    #region Texts
    public Text UpgradeCostText;
    public Text NextIncreaseAmountText;
    public Text UnlockConditionText;
    public Text ButtonText;
    public TranslateTextData IncreaseUnitString;
    string levelUpText;
    #endregion
    #region values
    /// <summary>
    /// Current effect value, refreshed from DataController by UpdateState.
    /// </summary>
    public double Power;

    public int level;

    public double UpgradeCost;

    public double NextIncreaseAmount;

    /// <summary>
    /// Zero or less means no cap; at or above a positive cap the button shows MAX and is disabled.
    /// </summary>
    public int MaxUpgradeLevel;
    #endregion
    #region Images
    public AssetType costType;
    public Image costSpriteHP;
    public Image costSpriteDiamond;
    public Image lockIcon;
    #endregion
    public UpgradeItemNames item;

    Button thisButton;

    #region 초기화 Flags
    /// <summary>
    /// -1 means the item has one shared level; 0 or more selects a per-object level for
    /// DataController reads and writes.
    /// </summary>
    public int ObjectID = -1;
    /// <summary>
    /// Passed along with ObjectID to the cost and next-amount lookups.
    /// </summary>
    public int DefaultValue = -1;
    public bool NeedPurchase = false;
    public string NeedPurchaseStringID = string.Empty;
    public string LockedStringID = string.Empty;
    public bool UseButtonLockIcon = true;
    /// <summary>
    /// When next amounts are off, NextIncreaseAmountText shows the cached level-up text instead.
    /// </summary>
    public bool UseLevelUpTextAtNextIncreateAmount = true;
    #endregion
    #region 상태 Flags
    public bool IsPurchased = false;
    public bool Locked = false;
    #endregion
    #region values
    public bool UseNextIncreaseAmount = false;

    /// <summary>
    /// Reused on every UpdateUI; setting Length to 0 clears it without a new allocation.
    /// </summary>
    StringBuilder sb = new StringBuilder();
    #endregion

    #region Events
    public event Action<UpgradeItemNames> OnUpdateUpgrade;
    /// <summary>
    /// 1인자 - 클릭한 아이템 ID입니다.
    /// </summary>
    public event Action<int> OnItemPurchased;
    /// <summary>
    /// AssetType Param은 Owner의 AssetType과 같음.
    /// </summary>
    public event Action<AssetType> OnNotEnoughAsset;
    public event Action OnBeforePurchase;
    #endregion
    #region MonoBehaviour
    void Awake()
    {
        thisButton = GetComponent<Button>();
    }
    private void Start()
    {
        // Only the Image enabled flags choose the currency icon. The lock methods switch both
        // icons' GameObjects on together, so the unselected icon stays hidden.
        costSpriteHP.enabled = costType == AssetType.HealingPower;
        costSpriteDiamond.enabled = costType == AssetType.Gem;
        // Cached once because UpdateUI may show it on every refresh.
        levelUpText = TextDataManager.Instance.GetText("UI_TEXT_LEVEL_UP");
        UpdateState();
    }
    #endregion
    /// <summary>
    /// Marks the one-time purchase done and unlocks the button. The zero cost set here lasts only
    /// until UpdateUI fetches the cost again.
    /// </summary>
    public void Purchase()
    {
        IsPurchased = true;
        Locked = false;
        UpgradeCost = 0;
        if (OnItemPurchased != null)
            OnItemPurchased(ObjectID);
        SetLockState(false);
        UpdateState();
    }
    public void OnClick()
    {
        // Items that need buying go through the purchase path first; payment starts only after
        // IsPurchased is set.
        if (NeedPurchase && !IsPurchased)
        {
            // A subscriber takes over the purchase and has to call Purchase itself; returning here
            // also skips OnUpdateUpgrade.
            if (OnBeforePurchase != null)
            {
                OnBeforePurchase();
                return;
            }
            Purchase();
        }
        else
        {
            bool success = false;
            if (costType == AssetType.HealingPower)
            {
                // Healing Power is a double and is compared and deducted without rounding.
                if (DataController.Instance.HealingPower >= UpgradeCost)
                {
                    DataController.Instance.HealingPower -= UpgradeCost;
                    success = true;
                }
            }
            else if (costType == AssetType.Gem)
            {
                if (DataController.Instance.Gem >= UpgradeCost)
                {
                    // The cost is cast to int for the gem total, dropping any fraction.
                    DataController.Instance.Gem -= (int)UpgradeCost;
                    success = true;
                }
            }
            else
            {
                // Returning here skips OnUpdateUpgrade.
                Debug.LogWarning("Upgrade Button은 치유력과 보석만 지불 방식으로 사용가능합니다.");
                return;
            }
            if (success)
            {
                // The raised level is written to DataController, then UpdateState reads level and
                // power back, so the stored value is what the UI shows. SaveAll runs after that
                // write.
                level += 1;
                if (ObjectID >= 0)
                {
                    DataController.Instance.UpgradeLevel(item, level, ObjectID);
                }
                else
                {
                    DataController.Instance.UpgradeLevel(item, level);
                }
                UpdateState();
                DataController.Instance.SaveAll();
                AudioManager.Instance.PlaySFX(SFX.OnUpgrade, 1.0f);
            }
            else
            {
                // Listeners hear of the shortage before the toast names the missing currency.
                if (OnNotEnoughAsset != null)
                {
                    OnNotEnoughAsset(costType);
                }
                if (costType == AssetType.HealingPower)
                {
                    GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_TEXT_NOT_ENOUGH_HP"), 3f);
                }
                else
                {
                    GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_TEXT_NOT_ENOUGH_GEM"), 3f);
                }
            }
        }
        // Fires after a direct purchase and after both paid and failed payments.
        if (OnUpdateUpgrade != null)
            OnUpdateUpgrade(item);
    }

    /// <summary>
    /// Must run before UpdateUI whenever the stored level may have changed, because UpdateUI
    /// decides MAX and ready states from level.
    /// </summary>
    public void UpdateState()
    {
        Power = DataController.Instance.GetUpgradeItemPower(item);
        if (ObjectID >= 0)
        {
            level = DataController.Instance.GetUpgradeLevel(item, ObjectID);
        }
        else
        {
            level = DataController.Instance.GetUpgradeLevel(item);
        }
        UpdateUI();
    }

    /// <summary>
    /// The checks run in this order: MAX first, then the ready state for level 0 with zero cost,
    /// then the normal price display.
    /// </summary>
    void UpdateUI()
    {
        if (MaxUpgradeLevel > 0 && level >= MaxUpgradeLevel)
        {
            costSpriteHP.gameObject.SetActive(false);
            costSpriteDiamond.gameObject.SetActive(false);

            UpgradeCostText.gameObject.SetActive(false);
            NextIncreaseAmountText.gameObject.SetActive(false);

            ButtonText.gameObject.SetActive(true);
            lockIcon.gameObject.SetActive(false);
            ButtonText.text = "MAX";

            thisButton.interactable = false;
            return;
        }

        // The cost is fetched only below the cap, so at MAX UpgradeCost keeps its last value.
        UpgradeCost = DataController.Instance.GetUpgradeCost(item, ObjectID, DefaultValue);
        if (UseNextIncreaseAmount)
        {
            NextIncreaseAmount = DataController.Instance.GetNextIncreaseAmount(item, ObjectID, DefaultValue);
        }

        #region 초기화 대기중
        // Level 0 with a looked-up cost of 0 shows a ready-to-use label instead of a price; while
        // Locked, that label is left untouched.
        if (level == 0 && UpgradeCost == 0)
        {
            costSpriteHP.gameObject.SetActive(false);
            costSpriteDiamond.gameObject.SetActive(false);

            UpgradeCostText.gameObject.SetActive(false);
            NextIncreaseAmountText.gameObject.SetActive(false);
            #region 상태 Lock
            if (!Locked)
            {
                ButtonText.gameObject.SetActive(true);
                ButtonText.text = TextDataManager.Instance.GetText("UI_TEXT_READY_TO_USE");
            }
            #endregion
        }
        #endregion
        #region 초기화 대기중 아님
        else
        {
            ButtonText.gameObject.SetActive(false);
            // Values below 1000 print as whole numbers, and larger ones are scaled with a letter
            // unit. For example, 999 gives "999" and 1500 gives "1.5A".
            UpgradeCostText.text = BigNumber.NumberFormat(UpgradeCost, 0);
            sb.Length = 0;
            if (UseNextIncreaseAmount)
            {
                // A positive amount gets a plus sign and the short format, so 2500 shows "+2.5A".
                // Zero or a negative amount is appended as a plain number, such as "-3".
                if (NextIncreaseAmount > 0)
                {
                    sb.Append("+");
                    sb.Append(BigNumber.NumberFormat(NextIncreaseAmount, 0));
                }
                else
                {
                    sb.Append(NextIncreaseAmount);
                }
                // While locked the text is not written, so the lock layout stays as set.
                if (!Locked)
                {
                    NextIncreaseAmountText.text = sb.ToString();
                }
            }
            else
            {
                if (!UseNextIncreaseAmount && !Locked && UseLevelUpTextAtNextIncreateAmount)
                {
                    NextIncreaseAmountText.text = levelUpText;
                }
            }
        }
        #endregion
    }

    #region Lock 관련 코드들
    /// <summary>
    /// 허그레벨 잠금의 텍스트는 [x] 이상일 때 해제 공식으로 고정됩니다.
    /// Ex)[1] 이상일 때 해제
    /// </summary>
    public void SetLockByHugLevel(bool isLock, int hugLevel)
    {
        Locked = isLock;
        if (isLock)
        {
            if (UseButtonLockIcon)
            {
                lockIcon.gameObject.SetActive(true);
            }
            else
            {
                lockIcon.gameObject.SetActive(false);
            }
            UnlockConditionText.gameObject.SetActive(true);
            UnlockConditionText.text = TextDataManager.Instance.GetText(new TranslateTextData("UI_LOCKED_BY_HUGLEVEL", new[] { hugLevel.ToString() }));
            ButtonText.gameObject.SetActive(false);
            costSpriteHP.gameObject.SetActive(false);
            costSpriteDiamond.gameObject.SetActive(false);
            UpgradeCostText.gameObject.SetActive(false);
            NextIncreaseAmountText.gameObject.SetActive(false);
            thisButton.interactable = false;
        }
        else
        {
            lockIcon.gameObject.SetActive(false);
            UnlockConditionText.gameObject.SetActive(false);
            costSpriteHP.gameObject.SetActive(true);
            costSpriteDiamond.gameObject.SetActive(true);
            UpgradeCostText.gameObject.SetActive(true);
            NextIncreaseAmountText.gameObject.SetActive(true);
            ButtonText.gameObject.SetActive(false);
            thisButton.interactable = true;

        }
        UpdateUI();
    }

    /// <summary>
    /// Three layouts are possible. Purchase-gated items show either the normal price, a clickable
    /// purchase prompt from NeedPurchaseStringID, or a disabled lock with LockedStringID. Other
    /// items simply toggle every part by isLocked.
    /// </summary>
    public void SetLockState(bool isLocked)
    {
        Locked = isLocked;
        if (NeedPurchase)
        {
            if (!isLocked)
            {
                if (IsPurchased)
                {
                    lockIcon.gameObject.SetActive(false);
                    UnlockConditionText.gameObject.SetActive(false);
                    costSpriteHP.gameObject.SetActive(true);
                    costSpriteDiamond.gameObject.SetActive(true);
                    UpgradeCostText.gameObject.SetActive(true);
                    NextIncreaseAmountText.gameObject.SetActive(true);
                    ButtonText.gameObject.SetActive(false);
                    thisButton.interactable = true;
                }
                else
                {
                    // Unlocked but not yet bought: the button stays clickable so OnClick reaches
                    // the purchase path.
                    if (UseButtonLockIcon)
                    {
                        lockIcon.gameObject.SetActive(true);
                    }
                    else
                    {
                        lockIcon.gameObject.SetActive(false);
                    }

                    UnlockConditionText.gameObject.SetActive(true);


                    NextIncreaseAmountText.gameObject.SetActive(false);
                    UnlockConditionText.text = TextDataManager.Instance.GetText(NeedPurchaseStringID);
                    costSpriteHP.gameObject.SetActive(false);
                    costSpriteDiamond.gameObject.SetActive(false);
                    UpgradeCostText.gameObject.SetActive(false);
                    ButtonText.gameObject.SetActive(true);
                    thisButton.interactable = true;
                }
            }
            else
            {
                costSpriteHP.gameObject.SetActive(false);
                costSpriteDiamond.gameObject.SetActive(false);
                UpgradeCostText.gameObject.SetActive(false);
                NextIncreaseAmountText.gameObject.SetActive(false);
                ButtonText.gameObject.SetActive(false);
                thisButton.interactable = false;
                if (UseButtonLockIcon)
                {
                    lockIcon.gameObject.SetActive(true);
                }
                else
                {
                    lockIcon.gameObject.SetActive(false);
                }
                UnlockConditionText.gameObject.SetActive(true);
                UnlockConditionText.text = TextDataManager.Instance.GetText(LockedStringID);
            }
        }
        else
        {
            // The lock icon appears only when UseButtonLockIcon is set. NextIncreaseAmountText is
            // not touched in this branch.
            lockIcon.gameObject.SetActive(UseButtonLockIcon ? isLocked : false);
            UnlockConditionText.gameObject.SetActive(isLocked);
            UnlockConditionText.text = TextDataManager.Instance.GetText(LockedStringID);

            thisButton.interactable = !isLocked;
            ButtonText.gameObject.SetActive(false);
            costSpriteHP.gameObject.SetActive(!isLocked);
            costSpriteDiamond.gameObject.SetActive(!isLocked);
            UpgradeCostText.gameObject.SetActive(!isLocked);
        }

        UpdateUI();
    }
    #endregion
}
