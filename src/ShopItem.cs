/*
 * Drives one shop entry: localized texts, a cost label and a purchase button, with clicks handled
 * by costType. HealingPower and Gem costs call GetProduct at once, WatchAd grants after a
 * successful ad, and Money goes to InAppPurchaser. A successful ad can start a cooldown whose end
 * time is stored in PlayerPrefs under the object name plus "_CoolTime". Start restores that time,
 * and Update polls it to show a countdown and disable the button. With NeedUpgradeUpdate, the
 * title and the granted healing power scale with the current HugPowerLevel upgrade cost.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {
    public Button PurchaseButton;
    public Text TitleText;
    public Text ExplainText;
    public Text CostText;
    public TranslateTextData TitleString;
    public TranslateTextData ExplainString;
    public AssetType costType;
    public float cost;
    public AssetType ProductType;
    public double RewardAmount;
    public float CoolTimeMinute = 0;
    public bool NeedUpgradeUpdate = false;

    public string InAppProduectID;

    DateTime coolingEndTime;
    public bool IsOnCoolTime = false;
    public bool NeedAD = false;

    StringBuilder sb = new StringBuilder();

    void Start() {
        if (CoolTimeMinute > 0) {
            // With no saved key, the default is now, so there is no cooldown. A failed parse
            // leaves DateTime.MinValue, which is also in the past.
            DateTime.TryParse(PlayerPrefs.GetString(name + "_CoolTime", DateTime.Now.ToString()), out coolingEndTime);
            CheckCoolTime();
        }

        TitleText.text = TextDataManager.Instance.GetText(TitleString);
        ExplainText.text = TextDataManager.Instance.GetText(ExplainString);
        CheckCostText();

        if (NeedUpgradeUpdate) {
            // Called once up front so the scaled title is correct before any upgrade event
            // arrives.
            OnUpgradeUpdate(UpgradeItemNames.HugPowerLevel);
            DataController.Instance.OnUpgradeEvent += OnUpgradeUpdate;
        }
    }

    void OnDestroy() {
        if(NeedUpgradeUpdate && DataController.Instance)
            DataController.Instance.OnUpgradeEvent -= OnUpgradeUpdate;
    }

    void OnUpgradeUpdate(UpgradeItemNames eventType = UpgradeItemNames.HugPowerLevel) {
        if(eventType == UpgradeItemNames.HugPowerLevel) {
            // Example: an upgrade cost of 200 times a RewardAmount of 3 puts 600, formatted by
            // BigNumber.NumberFormat, into the title's parameter.
            TitleText.text = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(TitleString.StringID), BigNumber.NumberFormat(DataController.Instance.GetUpgradeCost(UpgradeItemNames.HugPowerLevel, -1, -1) * RewardAmount, 0));
        }
    }

    void CheckCostText() {
        // Other cost types leave CostText as it was set on the object.
        switch (costType) {
            case AssetType.WatchAd:
                CostText.text = TextDataManager.Instance.GetText("UI_WATCH_AD");
                break;
            case AssetType.Money:
                CostText.text = "$ " + cost;
                break;
        }
    }

    void CheckCoolTime() {
        if(CoolTimeMinute > 0) {
            // The button is disabled only on the transition into cooldown; after that, only the
            // label updates.
            if((coolingEndTime - DateTime.Now).TotalSeconds > 0) {
                if (IsOnCoolTime == false) {
                    IsOnCoolTime = true;
                    PurchaseButton.interactable = false;
                }
                TimeSpan timeRemain = coolingEndTime - DateTime.Now;
                sb.Length = 0;
                // TimeSpan.Minutes excludes hours, so 4 minutes 7 seconds remaining shows as
                // "4:07".
                sb.Append(timeRemain.Minutes);
                sb.Append(":");
                sb.Append(timeRemain.Seconds.ToString("D2"));
                CostText.text = sb.ToString();
                return;
            }
        }
        // Runs once when the cooldown expires: re-enables the button and puts the cost label back.
        if (IsOnCoolTime) {
            IsOnCoolTime = false;
            PurchaseButton.interactable = true;
            CheckCostText();
        }
    }

    void Update() {
        CheckCoolTime();
    }

    public void OnPurchaseClick() {
        switch (costType) {
            case AssetType.HealingPower:
                GetProduct();
                break;
            case AssetType.Gem:
                GetProduct();
                break;
            case AssetType.WatchAd:
                if (UnityADSManager.Instance.IsInitialized) {
                    UnityADSManager.Instance.ShowAD(OnEndAdWatching);
                } else {
                    GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_AD_REQUEST_FAIL"), 3.0f);
                }
                break;
            case AssetType.Money:
                // This method grants nothing itself; no GetProduct call follows the in-app
                // purchase request.
                UnityADSManager.Instance.gameObject.GetComponent<InAppPurchaser>().BuyProductID(InAppProduectID);
                break;
        }
    }

    private void GetProduct() {
        switch (ProductType) {
            case AssetType.HealingPower:
                AudioManager.Instance.PlaySFX(SFX.Hug);
                if (NeedUpgradeUpdate) {
                    // The scaled grant mirrors the title value; an upgrade cost of 200 with
                    // RewardAmount 3 adds 600.
                    DataController.Instance.HealingPower += DataController.Instance.GetUpgradeCost(UpgradeItemNames.HugPowerLevel, -1, -1) * RewardAmount;
                } else {
                    DataController.Instance.HealingPower += RewardAmount;
                }
                break;
            case AssetType.Gem:
                AudioManager.Instance.PlaySFX(SFX.GetGem);
                // The cast truncates, so a RewardAmount of 2.9 grants 2 gems.
                DataController.Instance.Gem += (int)RewardAmount;
                break;
            default:
                // Any other ProductType grants nothing and only logs a warning.
                Debug.LogWarning("잘못 된 상품 보상 타입입니다. 상품 보상 타입은 치유력 또는 보석만 해당됩니다.");
                break;
        }
    }

    public void OnEndAdWatching(bool IsSuccess) {
        if (IsSuccess) {
            GetProduct();
            if (CoolTimeMinute > 0) {
                // The cooldown starts only after a successful ad, and its end time is saved so it
                // survives a restart.
                coolingEndTime = DateTime.Now.AddMinutes(CoolTimeMinute);
                PlayerPrefs.SetString(name + "_CoolTime", coolingEndTime.ToString());
            }
        } else {
            GameUI.Instance.ShowToast(TextDataManager.Instance.GetText("UI_AD_REQUEST_FAIL"), 3.0f);
        }
    }
}
