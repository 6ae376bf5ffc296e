/*
 * Builds the Game scene's production side under the lobby's panel area: two upgrade lists, the
 * heart islands and the heart pets, each pairing a world manager with a panel whose list view
 * points at it. Every upgrade row goes through Upgrade, which puts an UpgradeButton from
 * UpgradeButtonOn and an UpgradeItem holding translation keys on one object. The island and pet
 * rows are prefabs from ListItem that carry such a button on a child. It reads gameUI and writes
 * into newHeartPopup and heartCreator, so it must run after BuildLobby, the order GameScene.Build
 * keeps.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>Upgrades, islands, pets and the automatic hearts. The four panels (UpgradePanel, SkillUpgradePanel,
    /// HeartIslandPanel, HeartPetPanel) are children of GameUI.PanelArea.</summary>
    static void BuildProduction()
    {
        var panelArea = gameUI.PanelArea.transform;

        // Upgrades: the lobby's list, then the skills (paid in gems, 3 levels, locked by hug level).
        var upgradeList = B.Obj("UpgradeList", B.Obj("UpgradePanel", panelArea)).transform;
        // Upgrade leaves UnitName empty, so the hug row gets its unit key only by overwriting data
        // after the call returns.
        Upgrade(upgradeList, UpgradeItemNames.HugPowerLevel, UpgradeItemType.HpUpgrade, AssetType.HealingPower, 0, null).data.UnitName = "UI_UNIT_HUG";
        // The last argument goes to UpgradeItem.ShowCurrentValueDot. Only this row and
        // IncreaseSpecialHeartMonChance pass 1; every other row takes the default 0.
        Upgrade(upgradeList, UpgradeItemNames.HeartMon_CreateTime, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 51, null, 1);
        Upgrade(upgradeList, UpgradeItemNames.HeartMon_MaxCount, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 0, null);
        Upgrade(upgradeList, UpgradeItemNames.HeartMon_FullHeart, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 29, null);
        Upgrade(upgradeList, UpgradeItemNames.Heart_MaxCreateCount, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 0, null);
        Upgrade(upgradeList, UpgradeItemNames.Heart_MaxEvolutionCount, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 0, null);
        var auto = Upgrade(upgradeList, UpgradeItemNames.Heart_AutoCreate, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 17, null);
        // Auto-create is the only upgrade row that gets a ListItemProgressBar on its object.
        auto.gameObject.AddComponent<ListItemProgressBar>();
        Upgrade(upgradeList, UpgradeItemNames.Heart_RapidCreation, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 29, null);
        Upgrade(upgradeList, UpgradeItemNames.Heart_JumpEvolution_2, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 29, null);
        Upgrade(upgradeList, UpgradeItemNames.Heart_JumpEvolution_3, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 29, null);
        Upgrade(upgradeList, UpgradeItemNames.IncreaseSpecialHeartMonChance, UpgradeItemType.UnitUpgrade, AssetType.HealingPower, 0, null, 1);
        var skillList = B.Obj("SkillUpgradeList", B.Obj("SkillUpgradePanel", panelArea)).transform;
        // Each skill has three levels paid in gems and three unlock hug levels, one per level. The
        // first entry differs per skill (1 to 4, then 1 again for the special heart), while 10 and
        // 20 are shared by all five.
        Upgrade(skillList, UpgradeItemNames.Skill_TabHug, UpgradeItemType.SkillUpgrade, AssetType.Gem, 3, new[] { 1, 10, 20 });
        Upgrade(skillList, UpgradeItemNames.Skill_FreeHug, UpgradeItemType.SkillUpgrade, AssetType.Gem, 3, new[] { 2, 10, 20 });
        Upgrade(skillList, UpgradeItemNames.Skill_Refill, UpgradeItemType.SkillUpgrade, AssetType.Gem, 3, new[] { 3, 10, 20 });
        Upgrade(skillList, UpgradeItemNames.Skill_PrimeHeart, UpgradeItemType.SkillUpgrade, AssetType.Gem, 3, new[] { 4, 10, 20 });
        Upgrade(skillList, UpgradeItemNames.Skill_SpecialHeart, UpgradeItemType.SkillUpgrade, AssetType.Gem, 3, new[] { 1, 10, 20 });

        // Heart islands: the world objects with a position for each island, and their list.
        var islandManager = B.Add<HeartIslandManager>("HeartIslands");
        islandManager.HeartIslandPositions = B.Obj("HeartIslandPositions", islandManager.transform).transform;
        // Thirty positions in a grid five wide: x = -6 + (i % 5) * 3 runs from -6 to 6, and y = 9
        // + (i / 5) * 3 runs from 9 to 24. For i = 7 this gives IslandPosition8 at (0, 12).
        for (int i = 0; i < 30; i++) B.Obj("IslandPosition" + (i + 1), islandManager.HeartIslandPositions).At(-6f + i % 5 * 3f, 9f + i / 5 * 3f);
        var island = Engine.Prefab("HeartIsland");
        island.AddComponent<SpriteRenderer>();
        island.AddComponent<CircleCollider2D>().radius = 1.2f;
        islandManager.HeartIslandPrefab = island.AddComponent<HeartIsland>();
        islandManager.HeartIslandPrefab.Overlay = B.Add<SpriteRenderer>("Overlay", island.transform);
        // The complete icon sits one unit above the island's centre. Overlay and CompleteIcon are
        // children of the prefab, so they move with each instance.
        islandManager.HeartIslandPrefab.CompleteIcon = B.Add<SpriteRenderer>("CompleteIcon", island.transform).At(0, 1f);
        var getText = Engine.Prefab("OnGetHPText");
        getText.AddComponent<Text>();
        getText.AddComponent<RaisingText>();
        // The floating text is a prefab of its own, and the island prefab only holds a reference
        // to it.
        islandManager.HeartIslandPrefab.OnGetHPTextPrefab = getText;
        B.Fill(island);

        var islandPanel = B.Obj("HeartIslandPanel", panelArea);
        var islandListView = islandPanel.AddComponent<HeartIslandListView>();
        islandListView.grid = B.Add<VerticalLayoutGroup>("HeartIslandGrid", islandPanel.transform);
        islandListView.hiManager = islandManager;
        var islandItem = ListItem("HeartIslandListItem", UpgradeItemNames.HeartIslandLevel);
        var hiItem = islandItem.AddComponent<HeartIslandListItem>();
        // The UpgradeButton sits on the child that ListItem made, not on the item root. Passing
        // true also finds it when that child is inactive.
        hiItem.upgradeButton = islandItem.GetComponentInChildren<UpgradeButton>(true);
        B.Button("GetButton", islandItem.transform, hiItem.OnGetProduct);
        B.Fill(islandItem);
        islandListView.ListItemPrefab = islandItem;

        // Heart pets: their object named HeartPets (looked up by name), its spawn area and playgrounds, and their list.
        var petManager = B.Add<HeartPetManager>("HeartPets");
        petManager.HeartPetSpawnArea = B.Add<BoxCollider2D>("HeartPetSpawnArea", petManager.transform);
        petManager.HeartPetSpawnArea.offset = new Vector2(0f, -4f);
        petManager.HeartPetSpawnArea.size = new Vector2(12f, 2f);
        // The box is 12 wide and 2 high, centred 4 units below the pet manager. It is disabled, so
        // it takes part in no physics contacts.
        petManager.HeartPetSpawnArea.enabled = false;
        // Five playgrounds in a row at y = -4.5, with x running from -4 to 4 in steps of 2; i = 2
        // gives Playground3 at x = 0.
        petManager.PlaygroundByHeartPet = B.Sprites(5, i => B.Obj("Playground" + (i + 1), petManager.transform).At(-4f + i * 2f, -4.5f));
        var pet = Engine.Prefab("HeartPet");
        pet.AddComponent<SpriteRenderer>();
        pet.AddComponent<Animator>();
        petManager.HeartPetPrefab = pet.AddComponent<HeartPet>();

        var petPanel = B.Obj("HeartPetPanel", panelArea);
        var petListView = petPanel.AddComponent<HeartPetListView>();
        petListView.grid = B.Add<VerticalLayoutGroup>("HeartPetGrid", petPanel.transform);
        petListView.petManager = petManager;
        var petItem = ListItem("HeartPetListItem", UpgradeItemNames.HeartPetLevel);
        var petListItem = petItem.AddComponent<HeartPetListItem>();
        petListItem.upgradeButton = petItem.GetComponentInChildren<UpgradeButton>(true);
        // LockPanel and its UnlockLevelText are children of the pet row; the island row is built
        // with no such lock.
        petListItem.LockPanel = B.Obj("LockPanel", petItem);
        petListItem.UnlockLevelText = B.Text("UnlockLevelText", petListItem.LockPanel.transform);
        B.Fill(petItem);
        petListView.ListItemPrefab = petItem;

        // All four panels get the same close action. upgradeList.parent and skillList.parent are
        // UpgradePanel and SkillUpgradePanel.
        foreach (var panel in new[] { upgradeList.parent, skillList.parent, islandPanel.transform, petPanel.transform })
            B.Button("CloseButton", panel, gameUI.ClosePanelArea);

        // The lobby's objects that reach the island list.
        newHeartPopup.heartIslandListView = islandListView;
        heartCreator.listView = islandListView;
    }

    /// <summary>An UpgradeButton with its Button on that object (cost sprites, texts and lock icon are filled as children).</summary>
    static UpgradeButton UpgradeButtonOn(GameObject go, UpgradeItemNames item, AssetType cost, int maxLevel)
    {
        // UpgradeButton, Button and Image all live on go, and the Button's image is that Image, so
        // the whole object is the clickable area that calls ub.OnClick.
        var ub = go.AddComponent<UpgradeButton>();
        var button = go.AddComponent<Button>();
        button.image = go.AddComponent<Image>();
        button.onClick.AddListener(ub.OnClick);
        ub.item = item;
        ub.costType = cost;
        ub.MaxUpgradeLevel = maxLevel;
        ub.IncreaseUnitString = new TranslateTextData("", new string[0]);
        // Both cost icons are made whatever cost is, one for healing power and one for gems; the
        // cost itself is kept only in costType.
        ub.costSpriteHP = B.Add<Image>("costSpriteHP", go.transform);
        ub.costSpriteHP.sprite = Sprite.Create("Icon_HealingPower");
        ub.costSpriteDiamond = B.Add<Image>("costSpriteDiamond", go.transform);
        ub.costSpriteDiamond.sprite = Sprite.Create("Icon_Gem");
        return ub;
    }

    static UpgradeItem Upgrade(Transform list, UpgradeItemNames item, UpgradeItemType type, AssetType cost, int maxLevel, int[] unlockHugLevels, int dot = 0)
    {
        // The enum's ToString gives the object name, for example Upgrade_Skill_Refill.
        var go = B.Obj("Upgrade_" + item, list);
        var button = UpgradeButtonOn(go, item, cost, maxLevel);
        var ui = go.AddComponent<UpgradeItem>();
        ui.upgradeButton = button;
        ui.TitleText = B.Text("TitleText", ui.transform);
        ui.type = type;
        ui.UseTranslatedData = false;
        // The Korean and English title fields get the same key, such as
        // Upgrade_Skill_Refill_Title, and the explain key follows the same pattern.
        var title = "Upgrade_" + item + "_Title";
        ui.data = new BaseUpgradeListItem { ItemTitleKR = title, ItemTItleEN = title, Explain = "Upgrade_" + item + "_Explain", UnitName = "" };
        ui.ItemExplainBeforePurchase = new TranslateTextData("Upgrade_BeforePurchase", new string[0]);
        ui.ShowCurrentValueInExplain = true;
        ui.ShowCurrentValueDot = dot;
        ui.IsLock = false;
        // A null unlock list becomes an empty array, so UnlockHugLevels is never null. The lobby
        // rows pass null; the skill rows pass three levels.
        ui.UnlockHugLevels = unlockHugLevels ?? new int[0];
        return ui;
    }

    /// <summary>A list item prefab with its upgrade button, paid in HealingPower (the list view sets the rest).</summary>
    static GameObject ListItem(string name, UpgradeItemNames item)
    {
        var p = Engine.Prefab(name);
        ((RectTransform)p.transform).sizeDelta = new Vector2(640f, 140f);
        // The button goes on a child named UpgradeButton, with max level 0 and a HealingPower
        // cost, which is why callers search the children for it.
        UpgradeButtonOn(B.Obj("UpgradeButton", p), item, AssetType.HealingPower, 0);
        return p;
    }
}
