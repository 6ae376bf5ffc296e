/*
 * Builds a grid of heart pet entries from HeartPetDataManager and sets each entry's upgrade button
 * to one of three states based on the pet's unlockLevel and the player's HugPowerLevel. It
 * re-checks those states whenever DataController raises a HeartPetLevel upgrade event. A purchase
 * on any entry's button is forwarded to petManager.AddHeartPet. The upgrade subscription made
 * while building the list is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class HeartPetListView : MonoBehaviour {

    public LayoutGroup grid;
    public GameObject ListItemPrefab;
    public HeartPetManager petManager;

    private bool ListInited = false;
    /// <summary>
    /// Counts the entries built by InitializeList, one per pet data record, and is read elsewhere
    /// for sizing.
    /// </summary>
    public int DataCount = 0;

    private void Start() {
        InitializeList();
    }

    /// <summary>
    /// Builds one list item per pet exactly once, when the pet data is ready; later calls return
    /// early so the upgrade handler is never subscribed twice.
    /// </summary>
    public void InitializeList() {
        if (ListInited) return;

        if (HeartPetDataManager.Instance.IsDataInited) {
            DataController.Instance.OnUpgradeEvent += RefreshData;
            for (int i = 0; i < HeartPetDataManager.Instance.dataCount; i++) {
                GameObject itemInstance = Instantiate(ListItemPrefab);
                itemInstance.transform.SetParent(grid.transform, false);

                HeartPetListItem listItem = itemInstance.GetComponent<HeartPetListItem>();
                // Data ids are 1-based, so loop index 0 requests id 1; with dataCount 3 the ids
                // fetched are 1, 2 and 3.
                listItem.SetData(HeartPetDataManager.Instance.GetData(i + 1), true);
                // Set after SetData, so it overrides whatever unit name SetData left on the item's
                // data.
                listItem.data.UnitName = "UI_UNIT_SECOND";
                listItem.transform.localScale = Vector3.one;
                listItem.transform.localPosition = Vector3.zero;
                listItem.IconImage.sprite = SpriteData.Instance.GetSprite(listItem.data.iconName);
                
                listItem.upgradeButton.item = UpgradeItemNames.HeartPetLevel;
                listItem.upgradeButton.costType = AssetType.HealingPower;
                listItem.upgradeButton.NeedPurchase = true;
                listItem.upgradeButton.ObjectID = listItem.data.Level;
                listItem.upgradeButton.NeedPurchaseStringID = "UI_HEART_PET_CREATE_NOW";
                listItem.upgradeButton.LockedStringID = "UI_HEART_PET_LOCKED";
                listItem.upgradeButton.OnItemPurchased += OnPurchased;
                listItem.upgradeButton.DefaultValue = listItem.data.requiredHugLevel;

                // First state is already created (unlockLevel above 0), shown as purchased and
                // unlocked. Example: with requiredHugLevel 5, a HugPowerLevel of 4 gives the
                // locked state, and 5 gives the unlocked, not-yet-purchased state.
                if (listItem.data.unlockLevel > 0) {
                    listItem.upgradeButton.IsPurchased = true;
                    listItem.upgradeButton.SetLockState(false);
                }
                else {
                    if (listItem.data.requiredHugLevel <= DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel)) {
                        listItem.upgradeButton.IsPurchased = false;
                        listItem.upgradeButton.SetLockState(false);
                    }
                    else {
                        listItem.upgradeButton.SetLockState(true);
                        listItem.upgradeButton.SetLockByHugLevel(true, listItem.data.requiredHugLevel);
                    }
                }
                // Runs after the button fields and lock state are set, so the item redraws with
                // the final configuration.
                listItem.RefreshData();

                DataCount++;
            }
            ListInited = true;
        }

        // Runs even when pet data is not ready yet, in which case the grid stays empty, DataCount
        // stays at zero and a later call builds the list.
        ResizeList();
    }

    private void OnDestroy() {
        // The truthiness check skips unsubscribing when the controller object is already gone
        // during teardown.
        if (DataController.Instance)
            DataController.Instance.OnUpgradeEvent -= RefreshData;
    }

    public void OnPurchased(int id) {
        petManager.AddHeartPet(id);
    }

    public void RefreshData(UpgradeItemNames eventType) {
        // Only HeartPetLevel events re-run the state check; every other upgrade name,
        // HugPowerLevel included, returns here.
        if (eventType != UpgradeItemNames.HeartPetLevel) return;

        for (int i = 0; i < grid.transform.childCount; i++) {
            HeartPetListItem listItem = grid.transform.GetChild(i).GetComponent<HeartPetListItem>();
            // Grid children without a HeartPetListItem component are skipped rather than failing.
            if (listItem == null) continue;

            // Same three-state rule as in InitializeList; the two copies must be changed together
            // to stay consistent.
            if (listItem.data.unlockLevel > 0) {
                listItem.upgradeButton.IsPurchased = true;
                listItem.upgradeButton.SetLockState(false);
            }
            else {
                if (listItem.data.requiredHugLevel <= DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HugPowerLevel)) {
                    listItem.upgradeButton.IsPurchased = false;
                    listItem.upgradeButton.SetLockState(false);
                }
                else {
                    listItem.upgradeButton.SetLockState(true);
                    listItem.upgradeButton.SetLockByHugLevel(true, listItem.data.requiredHugLevel);
                }
            }
            listItem.RefreshData();
        }
    }
}
