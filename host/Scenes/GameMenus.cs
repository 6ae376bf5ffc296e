/*
 * Builds the Game scene's menus in code on top of the objects BuildLobby stored. It creates the
 * skill bar inside GameUI's SkillPanel, the quest, shop, skin and training panels under PanelArea,
 * the settings window, and the test tools under PlayManager's TestModeUI. It must run after
 * BuildLobby because it reads canvas, gameUI, playManager and heartCreator. The order of the
 * MPanel calls sets each panel's child index under PanelArea, and the quest panel's index picks
 * the button that gets the quest alarm. Each M helper builds one kind of item, along with its
 * buttons and its translation keys.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Game scene's menus: skills, quests, gifts, shop, skins, settings, the training panel and the test tools.</summary>
public static partial class GameScene
{
    /// <summary>
    /// Ten quest title keys; QuestItemTitleTextDatas keeps them in this order.
    /// </summary>
    static readonly string[] questTitleIds =
    {
        "Quest_Hug200Count", "Quest_Hug500Count", "Quest_HeartCreateCount", "Quest_HugLevelReach", "Quest_HeartEvolutionCount",
        "Quest_NewHeartIslandName", "Quest_DailyAttendance", "Quest_AttendThreeConsecutiveDays", "Quest_FiveDaysAttendance", "Quest_AdWatchCount",
    };

    static void BuildMenus()
    {
        var ui = canvas.transform;
        var ga = gameUI;
        // The skill bar goes onto the lobby's existing SkillPanel before any menu panel is made.
        MSkills(ui);

        // Quests: the manager stays active (hugs and ads find it), its list lives in the panel.
        var questPanel = MPanel("QuestPanel");
        // The quest panel's child index picks the PanelButton with the same number: if it is the
        // first panel, index 0 gives PanelButton0. When no such button exists (an index of 8 or
        // more), Find returns null and the alarm image goes on the panel itself.
        var questButton = ga.MainMenues.transform.Find("PanelButton" + questPanel.GetSiblingIndex());
        var questPrefab = Engine.Prefab("QuestListItem");
        var quest = questPrefab.AddComponent<QuestListItem>();
        quest.RewardButton = B.Button("RewardButton", questPrefab.transform, quest.OnClick);
        quest.RewardAmountText = B.Text("RewardAmountText", quest.RewardButton.transform);
        // The prefab is filled after its reward button is wired, so only fields still empty get
        // child objects.
        B.Fill(questPrefab);
        var quests = B.Add<QuestManager>("QuestManager", ga.transform);
        quests.listItemPrefab = quest;
        quests.grid = B.Add<VerticalLayoutGroup>("Grid", questPanel);
        quests.AlarmImage = B.Add<Image>("AlarmImage", questButton ?? questPanel);
        // Quest_HugLevelReach gets one parameter slot; every other key gets none.
        quests.QuestItemTitleTextDatas = questTitleIds.Select(id => new TranslateTextData(id, new string[id == "Quest_HugLevelReach" ? 1 : 0])).ToArray();

        // Gifts and shop items: one panel with two tabs.
        var shopPanel = MPanel("ShopPanel");
        // The shop panel holds the TabPanel, and MTab adds each tab's button and content under it.
        shopPanel.gameObject.AddComponent<TabPanel>();
        var gifts = MTab(shopPanel, "GiftTab", "Gifts");
        // Free gift: 60-minute cooldown, unlocked at hug level 1, reward 10. Ad gift: 30 minutes,
        // level 2, reward 20.
        MGift(gifts, "FreeGift", "Gift_Free_Title", "Gift_Get", false, 60, 1, 10);
        MGift(gifts, "AdGift", "Gift_Ad_Title", "UI_WATCH_AD", true, 30, 2, 20);
        var items = MTab(shopPanel, "ItemTab", "Shop");
        // 10 gems buy 10 healing power with no cooldown; only this item sets NeedUpgradeUpdate.
        MShopItem(items, "HPPack", "Shop_HPPack", AssetType.Gem, 10, AssetType.HealingPower, 10, 0).NeedUpgradeUpdate = true;
        MShopItem(items, "GemPack", "Shop_GemPack", AssetType.HealingPower, 1000, AssetType.Gem, 10, 0);
        // A cost type of WatchAd makes MShopItem set NeedAD; the cost is 0 and the cooldown is 30
        // minutes.
        MShopItem(items, "AdItem", "Shop_AdItem", AssetType.WatchAd, 0, AssetType.Gem, 5, 30);
        // Costs 0.99 of Money for 200 gems, tied to InAppPurchaser.productId1.
        MShopItem(items, "MoneyItem", "Shop_MoneyItem", AssetType.Money, 0.99f, AssetType.Gem, 200, 0).InAppProduectID = InAppPurchaser.productId1;

        // Skins: skin 0 is owned by default.
        var skinPanel = MPanel("SkinPanel");
        var skins = skinPanel.gameObject.AddComponent<SkinListManager>();
        skins.grid = B.Add<GridLayoutGroup>("Grid", skinPanel);
        skins.GemText = B.Text("GemText", skinPanel);
        // Indexed by skin id 0 to 3: skin 2 costs 300, needs hug level 1 and gives a bonus of 30;
        // skin 3 costs 500 and needs hug level 10.
        int[] price = { 0, 100, 300, 500 }, hugLevel = { 1, 1, 1, 10 }, bonus = { 0, 10, 30, 50 };
        for (int i = 0; i < 4; i++)
        {
            var s = B.Add<SkinListItem>("Skin" + i, skins.grid.transform);
            s.SkinID = i; s.SkinPrice = price[i]; s.RequiredHugLevel = hugLevel[i]; s.BonusAmount = bonus[i];
            s.SkinName = new TranslateTextData("Skin_" + i, new string[0]);
            s.ButtonSprites = B.Sprites(3, k => Sprite.Create("SkinButton" + k));
            s.SkinSelectButton = B.Button("SkinSelectButton", s.transform, s.OnClick);
            s.ApplyText = B.Text("ApplyText", s.SkinSelectButton.transform);
            s.PriceInfoObject = B.Obj("PriceInfoObject", s.SkinSelectButton.transform);
            s.PriceText = B.Text("PriceText", s.PriceInfoObject.transform);
            s.RewardObject = B.Obj("RewardObject", s.transform);
            s.RewardText = B.Text("RewardText", s.RewardObject.transform);
            // The reward text translates Skin_Reward with one parameter slot.
            MTranslate(s.RewardText, "Skin_Reward", 1);
        }

        // Training: three hearts, a play button and an ad charge for each mini-game.
        var trainingPanel = MPanel("TrainingPanel");
        var training = trainingPanel.gameObject.AddComponent<TrainingPanel>();
        // Each array has two slots, one for each mini-game, which MTraining fills at index 0 and
        // 1.
        training.MiniGameLife = new Transform[2]; training.PlayButton = new Button[2]; training.ChargeByAdButton = new Button[2];
        MTraining(training, 0, "HitHug");
        MTraining(training, 1, "SpeedHug");

        // Settings: a window of its own (GameUI checks it beside the panel area), opened from the lobby.
        var config = B.Add<ConfigPanel>("ConfigPanel", ga.transform);
        ga.configPanel = config;
        var cfg = config.transform;
        var cfgGo = config.gameObject;
        // cfgGo is captured, so the lobby's ConfigButton and the window's CloseButton show and
        // hide the same object.
        B.Button("ConfigButton", ga.LobbyPanel.transform, () => cfgGo.SetActive(true));
        B.Button("CloseButton", cfg, () => cfgGo.SetActive(false));
        config.SwitchBGM = MSwitch("SwitchBGM", cfg, config.OnBGMChange);
        config.SwitchSFX = MSwitch("SwitchSFX", cfg, config.OnSFXChange);
        config.NarrationButton = MSwitch("NarrationButton", cfg, config.ChangeNarrationSetting);
        config.HeartMonVisibles = B.Sprites(5, i => Sprite.Create("HeartMonVisible_" + (HeartMonsterType)i));
        config.HeartMonInvisibles = B.Sprites(5, i => Sprite.Create("HeartMonInvisible_" + (HeartMonsterType)i));
        var filters = B.Obj("HeartMonFilters", cfg).transform;
        // i is B.Sprites' lambda parameter, so each filter button passes its own index 0 to 4; the
        // array stores the buttons' Images.
        config.HeartMonFilters = B.Sprites(5, i => B.Button("HeartMonFilter" + i, filters, () => config.ChangeHeartMonVisibleSetting(i)).image);
        config.NoHeartMonProductionIcon = B.Add<Image>("NoHeartMonProductionIcon", cfg);
        config.KRButton = B.Button("KRButton", cfg, config.SelectKorean);
        config.ENButton = B.Button("ENButton", cfg, config.SelectEnglish);
        config.SelectedButtonColor = new Color(1f, 0.6f, 0.7f, 1f);
        config.SelectedTextColor = Color.white;
        config.ButtonTextColor = Color.gray;
        config.ConfirmDialog = B.Obj("ConfirmDialog", cfg);
        MLabel("Text", config.ConfirmDialog.transform, "UI_TEXT_CONFIRM_LANGUAGE");
        B.Button("YesButton", config.ConfirmDialog.transform, config.ApplyChange);
        B.Button("NoButton", config.ConfirmDialog.transform, config.CancelChange);
        config.ConfirmDialog.SetActive(false);
        // The window is deactivated last, after every child is built and wired; the confirm dialog
        // inside it is also hidden.
        cfgGo.SetActive(false);

        // Test tools, shown by PlayManager in test mode.
        var tool = B.Add<TestingTool>("TestingTool", playManager.TestModeUI.transform);
        tool.heartCreator = heartCreator;
        B.Text("Text", tool.transform, "Test mode");
        // Healing-power amounts are passed as strings ("1000", "1000000"), while the multiplier
        // and gem amounts are numbers.
        B.Button("AddHPButton", tool.transform, () => tool.AddHealingPower("1000"));
        B.Button("SetHPButton", tool.transform, () => tool.SetHealingPower("1000000"));
        B.Button("MultiplyHPButton", tool.transform, () => tool.MultiplyHP(10));
        B.Button("InitHPButton", tool.transform, tool.InitHP);
        B.Button("AddGemButton", tool.transform, () => tool.AddGem(100));
        B.Button("InitGemButton", tool.transform, tool.InitGem);
        B.Button("NextHeartButton", tool.transform, tool.CreateNextGradeHeart);
        // Starts the stress test with the argument 20; the next button stops it.
        B.Button("StressTestButton", tool.transform, () => tool.StartCalculateStressTest(20));
        B.Button("StopStressTestButton", tool.transform, tool.StopCalculateStressTest);
    }

    static void MSkills(Transform ui)
    {
        // SkillMenuPanel is added to the existing SkillPanel object rather than to a new one.
        var panel = gameUI.SkillPanel.AddComponent<SkillMenuPanel>();
        var p = panel.transform;
        ((RectTransform)p).sizeDelta = new Vector2(560, 120);
        panel.ShowSprite = Sprite.Create("SkillPanelShow");
        panel.HideSprite = Sprite.Create("SkillPanelHide");
        var toggle = B.Button("SkillPanelButton", p, panel.OnClick);
        ((RectTransform)toggle.transform).sizeDelta = new Vector2(60, 120);
        panel.ButtonImage = toggle.image;
        panel.ButtonRect = (RectTransform)toggle.transform;

        var tapHug = MSkill<SkillTabHug>("SkillTabHug", p, UpgradeItemNames.Skill_TabHug);
        var locker = B.Add<ScreenLocker>("TapHugScreenLocker", ui);
        // The lock button and the unlock button both call ChangeState.
        locker.LockButtons = new[] { B.Button("LockButton", locker.transform, locker.ChangeState), B.Button("UnlockButton", locker.transform, locker.ChangeState) };
        locker.gameObject.SetActive(false);
        tapHug.TapHugScreenLocker = locker;
        tapHug.TextPrefab = Engine.Prefab("TapHealingText");
        tapHug.TextPrefab.AddComponent<Text>();
        tapHug.TextPrefab.AddComponent<RaisingText>();
        // The tap-heal text position is a canvas child at (0, 200).
        tapHug.TapHealingTextPosition = B.Obj("TapHealingTextPosition", ui).At(0, 200).transform;
        var freeHug = MSkill<SkillFeeHug>("SkillFreeHug", p, UpgradeItemNames.Skill_FreeHug);
        var prime = MSkill<SkillPrimeHeart>("SkillPrimeHeart", p, UpgradeItemNames.Skill_PrimeHeart);
        // Two root sky sprites, at y = 8 + i × 6, which gives 8 and 14.
        prime.PinkSky = B.Sprites(2, i => B.Add<SpriteRenderer>("PinkSky" + i).At(0, 8 + i * 6));
        prime.HPText = B.Text("PrimeHeartHPText", ui);
        prime.HPText.gameObject.SetActive(false);
        var special = MSkill<SkillSpecialHeart>("SkillSpecialHeart", p, UpgradeItemNames.Skill_SpecialHeart);
        var refill = MSkill<SkillRefill>("SkillRefill", p, UpgradeItemNames.Skill_Refill);
        // The refill skill targets the other four skills; the refill skill itself is not in the
        // list.
        refill.TargetSkills = new BaseSkillBehaviour[] { tapHug, freeHug, prime, special };
    }

    /// <summary>A skill: its behaviour, SkillButton and the Button that presses it, on one object.</summary>
    static T MSkill<T>(string name, Transform parent, UpgradeItemNames type) where T : BaseSkillBehaviour
    {
        // SkillButton and Button go on the skill's own object, and the Button's click forwards to
        // SkillButton.OnButtonClick.
        var skill = B.Add<T>(name, parent);
        skill.skillType = type;
        skill.skillButton = skill.gameObject.AddComponent<SkillButton>();
        var button = skill.gameObject.AddComponent<Button>();
        button.image = skill.gameObject.AddComponent<Image>();
        button.onClick.AddListener(skill.skillButton.OnButtonClick);
        skill.skillButton.CoolTimeImage = B.Add<Image>("CoolTimeImage", skill.transform);
        // A Filled image can show a partial fill through fillAmount, which suits a cooldown
        // display.
        skill.skillButton.CoolTimeImage.type = Image.Type.Filled;
        skill.skillButton.CoolTimeRemainText = B.Text("CoolTimeRemainText", skill.transform);
        skill.skillButton.CoolTimeRemainText.gameObject.SetActive(false);
        skill.skillButton.LockedImage = B.Add<Image>("LockedImage", skill.transform);
        return skill;
    }

    /// <summary>A menu panel under GameUI's PanelArea (toggled by the lobby's panel buttons in order), with its close button.</summary>
    static Transform MPanel(string name)
    {
        // The order of MPanel calls sets each panel's child index under PanelArea: quests, then
        // shop, skins and training.
        var panel = B.Obj(name, gameUI.PanelArea).transform;
        B.Button("CloseButton", panel, gameUI.ClosePanelArea);
        return panel;
    }

    /// <summary>A tab of a TabPanel: its button and label, and the content it shows (returned).</summary>
    static Transform MTab(Transform panel, string name, string label)
    {
        var tab = B.Add<TabObject>(name, panel);
        tab.tabButton = B.Button("TabButton", tab.transform, tab.OnTabButtonClick);
        tab.tabButtonText = B.Text("Text", tab.tabButton.transform, label);
        tab.SelectedTextColor = Color.white;
        tab.UnselectedTextColor = Color.gray;
        // The content is a sibling of the tab object under the panel, not its child, and is named
        // name + "Content", for example GiftTabContent.
        tab.tabContent = B.Obj(name + "Content", panel);
        return tab.tabContent.transform;
    }

    static Text MLabel(string name, Transform parent, string id)
    {
        // The Text shows the key itself until the translation replaces it.
        var text = B.Text(name, parent, id);
        MTranslate(text, id, 0);
        return text;
    }

    static void MTranslate(Text text, string id, int paramCount)
    {
        var translate = text.gameObject.AddComponent<TranslateUIText>();
        // new string[paramCount] makes that many null parameter slots, for example 1 for
        // Skin_Reward.
        translate.textData = new TranslateTextData(id, new string[paramCount]);
        translate.TargetUIText = text;
    }

    static void MGift(Transform parent, string name, string titleId, string getId, bool byAd, int minutes, int unlockLevel, int reward)
    {
        var gift = B.Add<GiftListItem>(name, parent);
        // The title and locked strings each take one parameter; the get-gift string takes none.
        gift.TitleString = new TranslateTextData(titleId, new string[1]);
        gift.LockedString = new TranslateTextData("UI_LOCKED_BY_HUGLEVEL", new string[1]);
        gift.GetGiftString = new TranslateTextData(getId, new string[0]);
        gift.IsGiftByAd = byAd;
        gift.CoolTimeMinute = minutes;
        gift.UnlockLevel = unlockLevel;
        gift.RewardAmount = reward;
        gift.TitleText = B.Text("TitleText", gift.transform);
        gift.LockImage = B.Add<Image>("LockImage", gift.transform);
        gift.LockedText = B.Text("LockedText", gift.transform);
        gift.RewardButton = B.Button("RewardButton", gift.transform, gift.OnClick);
        gift.RewardGetText = B.Text("RewardGetText", gift.RewardButton.transform);
    }

    static ShopItem MShopItem(Transform parent, string name, string textId, AssetType costType, float cost, AssetType product, double reward, float coolMinutes)
    {
        var item = B.Add<ShopItem>(name, parent);
        item.TitleString = new TranslateTextData(textId + "_Title", new string[0]);
        item.ExplainString = new TranslateTextData(textId + "_Explain", new string[0]);
        item.costType = costType;
        item.cost = cost;
        item.ProductType = product;
        item.RewardAmount = reward;
        item.CoolTimeMinute = coolMinutes;
        item.NeedAD = costType == AssetType.WatchAd;
        item.TitleText = B.Text("TitleText", item.transform);
        item.ExplainText = B.Text("ExplainText", item.transform);
        item.PurchaseButton = B.Button("PurchaseButton", item.transform, item.OnPurchaseClick);
        // The cost text starts as the float's ToString, formatted with the current culture, so 10
        // becomes "10".
        item.CostText = B.Text("CostText", item.PurchaseButton.transform, cost.ToString());
        return item;
    }

    static void MTraining(TrainingPanel training, int index, string scene)
    {
        var game = B.Obj(scene + "Training", training.transform).transform;
        var life = B.Obj("MiniGameLife", game).transform;
        // Three hearts, each an Image with a child "Fill" Image; only the child's type is set to
        // Filled.
        for (int i = 0; i < 3; i++) B.Add<Image>("Fill", B.Add<Image>("Heart" + i, life).transform).type = Image.Type.Filled;
        training.MiniGameLife[index] = life;
        var ga = gameUI;
        // The lambda captures scene, so the two play buttons load "HitHug" and "SpeedHug".
        training.PlayButton[index] = B.Button("PlayButton", game, () => ga.LoadScene(scene));
        // ChargeByAd gets index + 1: 1 for HitHug and 2 for SpeedHug.
        training.ChargeByAdButton[index] = B.Button("ChargeByAdButton", game, () => training.ChargeByAd(index + 1));
    }

    /// <summary>An on/off switch whose inspector events call the handler with true and false.</summary>
    static SwitchButton MSwitch(string name, Transform parent, Action<bool> changed)
    {
        var s = B.Add<SwitchButton>(name, parent);
        s.OnButton = B.Button("OnButton", s.transform, s.OnButtonClick);
        s.OnButtonText = B.Text("Text", s.OnButton.transform, "ON");
        s.OffButton = B.Button("OffButton", s.transform, s.OffButtonClick);
        s.OffButtonText = B.Text("Text", s.OffButton.transform, "OFF");
        s.ActiveButtonColor = Color.white; s.DeactiveButtonColor = Color.gray;
        s.ActiveTextColor = Color.black; s.DeactiveTextColor = Color.gray;
        // The heights are 80 for the on state and 64 for the off state.
        s.OnStateHeight = 80; s.OffStateHeight = 64;
        s.ButtonSprites = B.Sprites(2, i => Sprite.Create("SwitchButton" + i));
        // Fresh events are created, so at build time each one holds only the listener added here.
        s.OnPositiveClick = new SwitchButtonEvent();
        s.OnPositiveClick.AddListener(() => changed(true));
        s.OnNegativeClick = new SwitchButtonEvent();
        s.OnNegativeClick.AddListener(() => changed(false));
        return s;
    }
}
