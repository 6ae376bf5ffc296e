/*
 * Builds the island shop list, one item per island record, and keeps each item's upgrade button in
 * one of three states. Islands already unlocked show as purchased, islands whose level has been
 * reached by hearts are open to buy, and the rest stay locked. A purchase adds a production
 * generator and has HeartIslandManager spawn the island with production running. RefreshData
 * reapplies the states whenever HeartCreator redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class HeartIslandListView : MonoBehaviour
{
    public LayoutGroup grid;
    public GameObject ListItemPrefab;

    public HeartIslandManager hiManager;

    bool ListInited = false;

    void Start()
    {
        InitializeList();
    }

    void OnEnable()
    {
    }

    /// <summary>
    /// Builds the list items once, when the island data is ready. Items are looked up by IDs 1 to
    /// dataCount, so IDs must be contiguous from 1.
    /// </summary>
    public void InitializeList()
    {
        if (ListInited)
            return;

        // If the data is not loaded yet, nothing is built and ListInited stays false, so a later
        // call such as FindAndMakeIsle tries again.
        if (HeartIslandDataManager.Instance.IsDataInited)
        {
            for (int i = 0; i < HeartIslandDataManager.Instance.dataCount; i++)
            {
                GameObject listItemObject = Instantiate(ListItemPrefab);
                listItemObject.transform.SetParent(grid.transform);

                HeartIslandListItem listItem = listItemObject.GetComponent<HeartIslandListItem>();
                listItem.SetData(HeartIslandDataManager.Instance.GetHeartIslandData(i + 1), true);

                listItem.transform.localScale = Vector3.one;
                listItem.transform.localPosition = Vector3.zero;

                listItem.IconImage.sprite = SpriteData.Instance.GetSprite(listItem.data.iconName);
                // The button sells the HeartIslandLevel upgrade for healing power, with the island
                // level as ObjectID and the saved unlock level as its starting value.
                listItem.upgradeButton.item = UpgradeItemNames.HeartIslandLevel;
                listItem.upgradeButton.costType = AssetType.HealingPower;
                listItem.upgradeButton.NeedPurchase = true;
                listItem.upgradeButton.ObjectID = listItem.data.Level;
                listItem.upgradeButton.NeedPurchaseStringID = "UI_HEART_ISLAND_CREATE_NOW";
                listItem.upgradeButton.LockedStringID = string.Empty;
                listItem.upgradeButton.OnItemPurchased += OnHeartIslandPurchased;
                listItem.upgradeButton.DefaultValue = listItem.data.unlockLevel;
                listItem.upgradeButton.UseButtonLockIcon = true;

                // This is the same test as in RefreshData with both sides reduced by one: an
                // island is buyable once CreatedHeartList has more entries than its level, so
                // three entries open levels 1 and 2 and lock level 3.
                if (listItem.data.unlockLevel > 0)
                {
                    listItem.upgradeButton.IsPurchased = true;
                    listItem.upgradeButton.SetLockState(false);
                }
                else if (listItem.data.Level - 1 < DataController.Instance.CreatedHeartList.Count - 1)
                {
                    listItem.upgradeButton.IsPurchased = false;
                    listItem.upgradeButton.SetLockState(false);
                }
                else
                {
                    listItem.upgradeButton.SetLockState(true);
                }

                listItem.RefreshData();
            }
            ListInited = true;
        }

        ResizeList();
    }

    public void OnHeartIslandPurchased(int id)
    {
        // The generator is added first because GenerateHeartIsland returns without making an
        // island when no generator exists for the ID.
        HPGenerator.Instance.AddHIGenerator(id);
        hiManager.GenerateHeartIsland(id, true);
    }

    public void FindAndMakeIsle(int isleID)
    {
        if (!ListInited)
            InitializeList();

        for (int i = 0; i < grid.transform.childCount; i++)
        {
            HeartIslandListItem listItem = grid.transform.GetChild(i).GetComponent<HeartIslandListItem>();
            if (listItem == null)
                continue;
            // The island is opened by clicking its button in code, so it goes through the button's
            // own click handling.
            if (listItem.data.IslandID == isleID)
            {
                listItem.upgradeButton.OnClick();
                break;
            }
        }
    }

    public void RefreshData()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            HeartIslandListItem listItem = grid.transform.GetChild(i).GetComponent<HeartIslandListItem>();
            // Children without a HeartIslandListItem are skipped.
            if (listItem == null)
                continue;

            if (listItem.data.unlockLevel > 0)
            {
                listItem.upgradeButton.IsPurchased = true;
                listItem.upgradeButton.SetLockState(false);
            }
            else if (listItem.data.Level < DataController.Instance.CreatedHeartList.Count)
            {
                listItem.upgradeButton.IsPurchased = false;
                listItem.upgradeButton.SetLockState(false);
            }
            else
            {
                listItem.upgradeButton.SetLockState(true);
            }
            listItem.RefreshData();
        }
    }
}
