/*
 * Fills one upgrade list row around the UpgradeButton it holds: title, level label and explanation
 * built from localized strings, skill parameters or the current power. Initialize runs once; it
 * subscribes RefreshData to upgrades from both the button and DataController and wires the
 * auto-create progress bar, and OnDestroy removes those subscriptions. RefreshData also applies
 * hug-level locks from UnlockHugLevels and starts the progress bar once auto-create is bought. It
 * reads upgradeButton.level and Power, so the button's state must be current before a refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : MonoBehaviour
{
    public Text TitleText;
    public Text ItemLevelText;
    public Text ExplainText;
    public UpgradeButton upgradeButton;


    /// <summary>
    /// On the untranslated path, RefreshData overwrites TranslateTitle and UnitName here with
    /// translated text.
    /// </summary>
    public BaseUpgradeListItem data;

    string LevelText = string.Empty;

    bool dataSettingDone;

    public UpgradeItemType type;

    /// <summary>
    /// Read only on the untranslated path; the translated path fills parameters whether or not this
    /// is set.
    /// </summary>
    public bool ShowCurrentValueInExplain = false;
    public int ShowCurrentValueDot = 0;
    public TranslateTextData ItemExplainBeforePurchase;
    string translatedExplainText;

    bool IsInit;
    public bool UseTranslatedData = true;
    /// <summary>
    /// Initial lock state, handed to the button once in Initialize.
    /// </summary>
    public bool IsLock = true;
    /// <summary>
    /// Indexed by the button level: the entry at the current level is the HugPowerLevel needed for
    /// the next upgrade. The array therefore needs an entry for each level below MaxUpgradeLevel.
    /// </summary>
    public int[] UnlockHugLevels;

    void Start()
    {
        // HP rows always show the button's next-increase amount.
        if (type == UpgradeItemType.HpUpgrade)
        {
            upgradeButton.UseNextIncreaseAmount = true;
        }
        ItemLevelText.text = string.Empty;
        RefreshData();
    }

    #region 초기화
    /// <summary>
    /// Initialize runs before data is assigned, so its title step sees the previous data and flag.
    /// </summary>
    public void SetData(BaseUpgradeListItem _data, bool isTranslated = true)
    {
        Initialize();
        data = _data;
        dataSettingDone = true;
        UseTranslatedData = isTranslated;
        RefreshData();
    }

    /// <summary>
    /// The IsInit guard keeps the handlers from being added twice, since both SetData and
    /// RefreshData call this.
    /// </summary>
    void Initialize()
    {
        if (IsInit) return;
        upgradeButton.OnUpdateUpgrade += OnUpdateUpgrade;
        // Any upgrade reported by DataController refreshes this row too, so text built from other
        // items, such as hug power, stays current.
        DataController.Instance.OnUpgradeEvent += OnUpdateUpgrade;
        LevelText = TextDataManager.Instance.GetText("UI_LEVEL");
        upgradeButton.SetLockState(IsLock);

        // The auto-create row forwards heart-creation progress to its ListItemProgressBar.
        if (upgradeButton.item == UpgradeItemNames.Heart_AutoCreate)
        {
            HPGenerator.Instance.OnHeartCreating.AddListener(GetComponent<ListItemProgressBar>().OnProgressing);
        }

        if (!UseTranslatedData)
        {
            TitleText.text = TextDataManager.Instance.GetText(data.ItemTitle);
        }
        IsInit = true;
    }
    #endregion

    /// <summary>
    /// The generator listener is removed only if it was added and the generator still exists.
    /// </summary>
    void OnDestroy()
    {
        if (IsInit && upgradeButton.item == UpgradeItemNames.Heart_AutoCreate && HPGenerator.Instance != null)
        {
            HPGenerator.Instance.OnHeartCreating.RemoveListener(GetComponent<ListItemProgressBar>().OnProgressing);
        }
        upgradeButton.OnUpdateUpgrade -= OnUpdateUpgrade;
        upgradeButton = null;
        if (DataController.Instance != null)
        {
            DataController.Instance.OnUpgradeEvent -= OnUpdateUpgrade;
        }

    }

    /// <summary>
    /// Builds the explanation, level label and lock state from the button's current level and
    /// power.
    /// </summary>
    public void RefreshData()
    {
        if (!IsInit)
        {
            Initialize();
        }
        // This path also writes translated title and unit name back into data.
        if (!UseTranslatedData)
        {
            if (upgradeButton.level > 0)
            {
                if (ShowCurrentValueInExplain)
                {
                    if (type == UpgradeItemType.SkillUpgrade)
                    {
                        SkillData sdata = SkillDataManager.Instance.GetSkillData(upgradeButton.item);

                        // Skill data holds one parameter set per level, so level 1 reads entry 0.
                        string[] parm = new string[sdata.data[upgradeButton.level - 1].Parameters.Length];
                        for (int i = 0; i < parm.Length; i++)
                        {
                            parm[i] = sdata.data[upgradeButton.level - 1].Parameters[i].ToString();
                        }

                        if (sdata.skillItemID == UpgradeItemNames.Skill_TabHug)
                        {
                            // The second parameter becomes hug power divided by 10 in the short
                            // format; a power of 25000 gives 2500, shown as "2.5A".
                            parm[1] = BigNumber.NumberFormat(DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) / 10);
                        }

                        if (sdata.skillItemID == UpgradeItemNames.IncreaseSpecialHeartMonChance)
                        {
                            // Stored as a fraction and shown as a percent with one decimal: 0.055
                            // becomes "5.5".
                            parm[0] = (sdata.data[upgradeButton.level - 1].Parameters[0] * 100f).ToString("N1");
                        }



                        translatedExplainText = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(data.Explain), parm);
                    }
                    else if (upgradeButton.item == UpgradeItemNames.IncreaseSpecialHeartMonChance)
                    {
                        translatedExplainText = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(data.Explain), new[] { (DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.IncreaseSpecialHeartMonChance) * 100).ToString("N" + ShowCurrentValueDot) });

                    }
                    else
                    {
                        translatedExplainText = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(data.Explain), new[] { upgradeButton.Power.ToString("N" + ShowCurrentValueDot) });
                    }
                }
                else
                {
                    translatedExplainText = TextDataManager.Instance.GetText(data.Explain);
                }
            }
            else
            {
                translatedExplainText = TextDataManager.Instance.GetText(ItemExplainBeforePurchase);
            }


            // Each refresh on this path overwrites these fields.
            data.TranslateTitle = TextDataManager.Instance.GetText(data.ItemTitle);
            data.UnitName = TextDataManager.Instance.GetText(data.UnitName);
            dataSettingDone = true;
        }
        else
        {
            // Same parameter building as above, without the ShowCurrentValueInExplain check.
            if (upgradeButton.level > 0)
            {
                if (type == UpgradeItemType.SkillUpgrade)
                {
                    SkillData sdata = SkillDataManager.Instance.GetSkillData(upgradeButton.item);

                    string[] parm = new string[sdata.data[upgradeButton.level - 1].Parameters.Length];
                    for (int i = 0; i < parm.Length; i++)
                    {
                        parm[i] = sdata.data[upgradeButton.level - 1].Parameters[i].ToString();
                    }

                    if (sdata.skillItemID == UpgradeItemNames.Skill_TabHug)
                    {
                        parm[1] = BigNumber.NumberFormat(DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel) / 10);
                    }

                    if (sdata.skillItemID == UpgradeItemNames.IncreaseSpecialHeartMonChance)
                    {
                        parm[0] = (sdata.data[upgradeButton.level - 1].Parameters[0] * 100f).ToString("N1");
                    }

                    translatedExplainText = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(data.Explain), parm);


                }
                else if (upgradeButton.item == UpgradeItemNames.IncreaseSpecialHeartMonChance)
                {
                    translatedExplainText = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(data.Explain), new[] { (DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.IncreaseSpecialHeartMonChance) * 100).ToString("N" + ShowCurrentValueDot) });

                }
                else
                {
                    translatedExplainText = TranslateTextData.ReplaceParam(TextDataManager.Instance.GetText(data.Explain), new[] { upgradeButton.Power.ToString("N" + ShowCurrentValueDot) });
                }
            }
            else
            {
                translatedExplainText = TextDataManager.Instance.GetText(ItemExplainBeforePurchase);
            }

        }


        // At level 0 the label keeps the empty text set in Start.
        if (upgradeButton.level > 0)
        {
            ItemLevelText.text = LevelText + " " + upgradeButton.level;
        }
        // HP rows show the power over the unit name; a power of 1500 starts the text with "1.5A /
        // ".
        if (type == UpgradeItemType.HpUpgrade)
        {
            //hp
            ExplainText.text = BigNumber.NumberFormat(upgradeButton.Power) + " / " + data.UnitName;
        }
        else if (type == UpgradeItemType.UnitUpgrade)
        {
            ExplainText.text = translatedExplainText;
        }
        else
        {
            ExplainText.text = translatedExplainText;
        }

        // A level at or above MaxUpgradeLevel skips this, so a MAX button is not relocked.
        if (UnlockHugLevels.Length > 0 && upgradeButton.level >= 0 && upgradeButton.MaxUpgradeLevel > upgradeButton.level)
        {
            int hugLevel = UnlockHugLevels[upgradeButton.level];
            int curHugLevel = DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel);
            if (curHugLevel >= hugLevel)
            {
                upgradeButton.SetLockByHugLevel(false, hugLevel);
            }
            else
            {
                upgradeButton.SetLockByHugLevel(true, hugLevel);
            }
        }


        // The progress bar starts once auto-create has a level above 0, and only the first time.
        if (upgradeButton.item == UpgradeItemNames.Heart_AutoCreate)
        {
            if (DataController.Instance.GetUpgradeLevel(UpgradeItemNames.Heart_AutoCreate) > 0)
            {
                if(!GetComponent<ListItemProgressBar>().IsStarted)
                {
                    GetComponent<ListItemProgressBar>().IsStarted = true;
                }
            }
        }
    }
    /// <summary>
    /// The upgrade type is ignored, so every reported upgrade rebuilds this row.
    /// </summary>
    public void OnUpdateUpgrade(UpgradeItemNames eventType)
    {
        RefreshData();
    }
}
