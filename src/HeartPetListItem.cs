/*
 * Shows one heart pet in the upgrade list, driven by an UpgradeButton and the player's
 * HugPowerLevel. Initialize runs once, from Start or RefreshData, and subscribes OnUpdateUpgrade
 * to both the button and DataController's upgrade event, so pet-level and hug-level changes both
 * refresh the row. RefreshData fills in the title, level, next-increase and power text, then locks
 * or unlocks the row by comparing data.requiredHugLevel with the current hug level. A purchase
 * sets up the button for the new pet, updates the scene's pet playground and shows an event
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class HeartPetListItem : MonoBehaviour
{
    public Text TitleText;
    public Text PetLevelText;
    public Text ExplainText;
    public Image IconImage;
    public UpgradeButton upgradeButton;
    public HeartPetData data;

    bool dataSettingDone = false;
    public bool UseTranslatedData = true;
    public bool IsLock = true;

    public GameObject LockPanel;
    public Text UnlockLevelText;

    private bool IsInit = false;
    private double EsimateProductionAmount = 0;
    private string LevelText = string.Empty;
    private string EsimateValueString = string.Empty;

    StringBuilder sb = new StringBuilder();

    void Start()
    {
        Initialize();
    }
    
    public void Initialize()
    {
        if (IsInit)
            return;
        
        PetLevelText.text = string.Empty;
        upgradeButton.UseNextIncreaseAmount = false;
        upgradeButton.UseLevelUpTextAtNextIncreateAmount = false;
        upgradeButton.OnUpdateUpgrade += OnUpdateUpgrade;
        upgradeButton.OnItemPurchased += OnPurchasedPet;
        LevelText = TextDataManager.Instance.GetText("UI_LEVEL");
        // Applies the inspector's IsLock value before any data arrives; RefreshData clears it once
        // the hug level is high enough.
        upgradeButton.SetLockState(IsLock);
        DataController.Instance.OnUpgradeEvent += OnUpdateUpgrade;

        IsInit = true;
    }

    public void SetData(HeartPetData _data, bool isTranslated = true)
    {
        data = _data;
        dataSettingDone = true;
        UseTranslatedData = isTranslated;
        // The icon stays dimmed until RefreshData finds the pet unlocked.
        IconImage.color = new Color(0, 0, 0, 0.5f);
        ExplainText.text = string.Empty;
    }
    
    public void RefreshData()
    {
        Initialize();

        if (upgradeButton.IsPurchased)
        {
            TitleText.text = data.ItemTitle;
            PetLevelText.text = LevelText + DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HeartPetLevel, data.PetID);
            upgradeButton.NextIncreaseAmountText.text = "+"
               + BigNumber.NumberFormat(DataController.Instance.GetNextIncreaseAmount(UpgradeItemNames.HeartPetLevel, data.Level, data.requiredHugLevel));
        } else
        {
            TitleText.text = data.ItemTitle;
        }

        sb.Length = 0;
        sb.Append(BigNumber.NumberFormat(DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartPetLevel, 0, data.requiredHugLevel, data.Level)));

        // The unit suffix is added only when UnitName has non-blank text, giving the power value,
        // then " / " and the translated unit.
        if (data.UnitName.Trim() != string.Empty)
        {
            sb.Append(" / ");
            sb.Append(TextDataManager.Instance.GetText(data.UnitName));
        }

        // Power text is shown only for purchased pets.
        if (upgradeButton.IsPurchased)
        {
            ExplainText.text = sb.ToString();
        }else
        {
            ExplainText.text = string.Empty;
        }

        // Unlocked when requiredHugLevel is at or below the current hug level: with
        // requiredHugLevel 10, hug level 10 unlocks the row and 9 shows "???" with the lock panel.
        if (data.requiredHugLevel <= DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel))
        {
            upgradeButton.SetLockByHugLevel(false, data.requiredHugLevel);
            upgradeButton.SetLockState(false);
            TitleText.text = data.ItemTitle;
            LockPanel.SetActive(false);
            IconImage.color = Color.white;
        } else
        {
            upgradeButton.SetLockByHugLevel(true, data.requiredHugLevel);
            TitleText.text = "???";
            LockPanel.SetActive(true);
            UnlockLevelText.text = TextDataManager.Instance.GetText(new TranslateTextData("UI_LOCKED_BY_HUGLEVEL", new string[] { data.requiredHugLevel.ToString() }));
        }
    }

    public void OnUpdateUpgrade(UpgradeItemNames eventType)
    {
        if (eventType == UpgradeItemNames.HeartPetLevel)
        {
            RefreshData();
        }else if (eventType == UpgradeItemNames.HugPowerLevel)
        {
            RefreshData();
        }
    }

    void OnDestroy()
    {
        // Unsubscription is skipped when no DataController instance remains.
        if (DataController.Instance != null)
        {
            DataController.Instance.OnUpgradeEvent -= OnUpdateUpgrade;
        }
    }

    public void OnPurchasedPet(int id)
    {
        string popupTitle = TextDataManager.Instance.GetText(new TranslateTextData("UI_TITLE_NEW_HEARTPET_CREATED", new string[] { data.ItemTitle }));
        int level = DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel);
        // Stores requiredHugLevel, as DefaultValue does, while data.unlockLevel gets the current hug
        // level.
        PlayerPrefs.SetInt(HeartPetData.UnlockLevelName + data.Level, data.requiredHugLevel);
        data.unlockLevel = level;

        upgradeButton.DefaultValue = data.requiredHugLevel;
        upgradeButton.ObjectID = data.PetID;
        upgradeButton.level = 1;
        upgradeButton.UpdateState();

        RefreshData();
        // Looks up the pet manager by the GameObject name "HeartPets", so that object must exist
        // in the scene when a pet is bought.
        GameObject.Find("HeartPets").GetComponent<HeartPetManager>().UpdatePlayGround();
        GameUI.Instance.ShowEventMessage(SpriteData.Instance.GetSprite(data.SpriteName), popupTitle, data.ItemTitle);
        // Notifies GameUI of the pet-level change after the row has refreshed.
        GameUI.Instance.OnUpgradeUpdate(UpgradeItemNames.HeartPetLevel);
    }
}
