/*
 * Shows one heart island in the upgrade list and ties it to an UpgradeButton and to the island's
 * HP generator from HPGenerator. SetData assigns the island and tries to bind the generator;
 * binding fails while HPGenerator has none for that island, and OnPurchasedIsland tries again.
 * Once bound, the generator's OnGenerating and OnHPGenerated events drive the progress bar and
 * countdown text. RefreshData runs on each HeartIslandLevel event from the button and updates
 * titles, level and production estimates. Buying goes through a confirmation dialog before
 * upgradeButton.Purchase, and OnGetProduct collects HP from the matching island in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System;

public class HeartIslandListItem : MonoBehaviour
{
    public Text TitleText;
    public Text IslandLevelText;
    public Text ProgressBarText;
    public Text GetHPText;
    public UpgradeButton upgradeButton;
    public HeartIslandData data;
    public bool UseTranslatedData = true;
    public bool IsLock = true;

    public Slider ProgressBar;
    public Image IconImage;
    public Image CompleteLine;

    bool dataSettingDone = false;
    public GameObject LockPanel;
    
    private bool IsInit = false;
    private double EsimateProductionAmount = 0;
    private string LevelText = string.Empty;
    private string EsimateValueString = string.Empty;
    string heartIslandUnitName;

    StringBuilder sb = new StringBuilder();

    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Prevents a second subscription to the button events, since both Start and RefreshData
        // call this.
        if (IsInit)
            return;
        
        IslandLevelText.text = string.Empty;
        upgradeButton.UseNextIncreaseAmount = false;
        upgradeButton.UseLevelUpTextAtNextIncreateAmount = false;
        upgradeButton.OnUpdateUpgrade += OnUpdateUpgrade;
        upgradeButton.OnItemPurchased += OnPurchasedIsland;
        upgradeButton.OnBeforePurchase += OnBeforePurchase;
        LevelText = TextDataManager.Instance.GetText("UI_LEVEL");
        heartIslandUnitName = TextDataManager.Instance.GetText("UI_UNIT_HEART_ISLAND");

        SetupGenerator();

        IsInit = true;
    }

    void OnBeforePurchase()
    {
        string title = TextDataManager.Instance.GetText("UI_MENU_HEARTISLAND");
        string content = TextDataManager.Instance.GetText(new TranslateTextData("UI_TEXT_CONFIRM_HEARTISLAND_PURCHASE", new string[] { data.ItemTitle }));
        GameUI.Instance.yesnoDialog.SetupDialog(title, content, string.Empty, string.Empty);
        GameUI.Instance.yesnoDialog.Show(OnDialogYes);
    }

    void OnDialogYes()
    {
        upgradeButton.Purchase();
    }

    void SetupGenerator()
    {
        if (data == null)
            return;

        // Binds at most once; generatorInited is set only when a generator was found, so a later
        // call retries after a failed lookup.
        if (generatorInited)
            return;

        generator = HPGenerator.Instance.GetHIGenerator(data.IslandID);

        if(generator != null)
        {
            generator.OnHPGenerated += OnGenerateHPComplete;
            generator.OnGenerating += OnGeneratingHP;

            EsimateProductionAmount = generator.GetEstimateProduction();
            EsimateValueString = BigNumber.NumberFormat(EsimateProductionAmount);
            // Full colour marks a bound generator; SetData dims the icon until then.
            IconImage.color = Color.white;

            // A finished cycle shows a full bar, "00:00" remaining and the completion line.
            if (generator.HPGenerated)
            {
                ProgressBar.value = 1;
                sb.Length = 0;
                sb.Append(EsimateValueString);
                sb.Append("/");
                sb.Append("00:00");
                ProgressBarText.text = sb.ToString();
                CompleteLine.gameObject.SetActive(true);
            }else
            {
                CompleteLine.gameObject.SetActive(false);
            }
            generatorInited = true;
        }else
        {
            CompleteLine.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {        
        if(data != null && generator != null)
        {
            generator.OnHPGenerated -= OnGenerateHPComplete;
            generator.OnGenerating -= OnGeneratingHP;
        }
    }

    HeartIslandHPGenerator generator;
    public bool generatorInited = false;
    
    /// <summary>
    /// isTranslated sets UseTranslatedData. The icon is dimmed until the generator is bound.
    /// </summary>
    public void SetData(HeartIslandData _data, bool isTranslated = true)
    {
        data = _data;
        dataSettingDone = true;
        UseTranslatedData = isTranslated;
        ProgressBarText.text = string.Empty;
        IconImage.color = new Color(0, 0, 0, 0.5f);
        SetupGenerator();
    }
    
    void OnGenerateHPComplete(double amount)
    {
        ProgressBar.value = 1;
        CompleteLine.gameObject.SetActive(true);        
    }

    void OnGeneratingHP(float _remainTime, float totalTime)
    {
        // Fraction elapsed: with totalTime 60 and 15 s remaining the bar reads 0.75, and the text
        // reads the estimate followed by "/00:15".
        ProgressBar.value = (totalTime - _remainTime) / totalTime;

        TimeSpan t = TimeSpan.FromSeconds(_remainTime);

        sb.Length = 0;
        sb.Append(EsimateValueString);
        sb.Append("/");
        sb.Append(t.Minutes.ToString("D2"));
        sb.Append(":");
        sb.Append(t.Seconds.ToString("D2"));

        ProgressBarText.text = sb.ToString();

        // A bar below 1 means a new cycle has started after collection, so the completion line is
        // hidden again.
        if (CompleteLine.gameObject.activeSelf && ProgressBar.value < 1)
        {
            CompleteLine.gameObject.SetActive(false);
        }
    }

    public void RefreshData()
    {
        Initialize();

        sb.Length = 0;
        sb.Append(data.ItemTitle);
        sb.Append(" ");
        sb.Append(heartIslandUnitName);

        // A purchased island needs a bound generator here, because its next-level estimate is read
        // directly from it.
        if (upgradeButton.IsPurchased)
        {
            TitleText.text = sb.ToString();
            IslandLevelText.text = LevelText + DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HeartIslandLevel, data.IslandID);
            upgradeButton.NextIncreaseAmountText.text = "+" + BigNumber.NumberFormat(generator.GetEstimateProductionNextLevel());
        } else
        {
            // An unpurchased island shows "???" and the lock panel while the button reports it
            // locked; otherwise it shows the real title and a full-colour icon.
            if(upgradeButton.Locked)
            {
                TitleText.text = "???";
                LockPanel.SetActive(true);
            }
            else
            {
                TitleText.text = sb.ToString();
                LockPanel.SetActive(false);
                IconImage.color = Color.white;
            }
        }

        // Refreshes the cached estimate string that OnGeneratingHP writes into the countdown text,
        // after generator.UpdateData has taken the new level.
        if (generator != null)
        {            
            generator.UpdateData();
            EsimateProductionAmount = generator.GetEstimateProduction();
            EsimateValueString = BigNumber.NumberFormat(EsimateProductionAmount);
        }
    }

    public void OnUpdateUpgrade(UpgradeItemNames eventType)
    {
        if (eventType == UpgradeItemNames.HeartIslandLevel)
        {
            RefreshData();            
        }
    }

    public void OnPurchasedIsland(int id)
    {
        string popupTitle = TextDataManager.Instance.GetText(new TranslateTextData("UI_TITLE_NEW_ISLAND_CREATED", new string[] { data.ItemTitle }));
        GameUI.Instance.ShowEventMessage(SpriteData.Instance.GetSprite(data.SpriteName), popupTitle, data.ItemTitle);
        int level = DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel);
        // Saves the HugPowerLevel at purchase time under UnlockLevelName plus data.Level, and uses
        // it as the button's DefaultValue.
        PlayerPrefs.SetInt(HeartIslandData.UnlockLevelName + data.Level, level);
        data.unlockLevel = level;
        upgradeButton.DefaultValue = level;
        upgradeButton.ObjectID = data.IslandID;
        upgradeButton.level = 1;
        upgradeButton.UpdateState();
        QuestManager.Instance.CheckNewHeartIsland();
        // Binds the generator now if none existed when SetData ran, then refreshes the row in its
        // purchased state.
        SetupGenerator();
        RefreshData();
    }

    public void OnGetProduct()
    {
        Transform tr = HeartIslandManager.Instance.transform;
        for (int i = 0; i < tr.childCount; i++)
        {
            HeartIsland heartIsland = tr.GetChild(i).GetComponent<HeartIsland>();
            if (heartIsland != null)
            {
                // Matches by island ID and stops at the first hit; the amount is shown as it
                // stands before OnGetHP is called.
                if (heartIsland.ConnectedGenerator.data.IslandID == data.IslandID)
                {
                    GetHPText.gameObject.SetActive(true);
                    GetHPText.text = BigNumber.NumberFormat(heartIsland.ConnectedGenerator.GeneratedHPAmount);
                    heartIsland.OnGetHP();
                    break;
                }
            }
        }

        // The amount text hides after one second, and OnEnable also hides it when the list
        // reopens.
        Invoke("DisableGetHPText", 1.0f);
    }

    void DisableGetHPText()
    {
        GetHPText.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        GetHPText.gameObject.SetActive(false);
    }
}
