/*
 * Keeps the skin shop's entries and gem counter current. Start gathers SkinListItem components
 * from the grid's direct children and redraws all of them when a skin is applied or the hug power
 * upgrade changes, while asset changes rewrite the gem label. The DataController subscriptions are
 * removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SkinListManager : MonoBehaviour
{
    public LayoutGroup grid;
    public Text GemText;
    List<SkinListItem> items = new List<SkinListItem>();
    
    private void Start()
    {
        for(int i = 0; i < grid.transform.childCount; i++)
        {
            SkinListItem item = grid.transform.GetChild(i).GetComponent<SkinListItem>();
            if(item != null)
            {
                item.OnApplySkin += RefreshList;
                items.Add(item);
            }
        }

        GemText.text = DataController.Instance.Gem.ToString();

        DataController.Instance.OnUpgradeEvent += OnUpgradeUpdate;
        DataController.Instance.OnAssetValueChanged += OnAssetValueChanged;
    }
    /// <summary>
    /// Both arguments are ignored; the label reads Gem directly.
    /// </summary>
    private void OnAssetValueChanged(double hp, int gem)
    {
        GemText.text = DataController.Instance.Gem.ToString();
    }
    private void OnUpgradeUpdate(UpgradeItemNames type)
    {
        if(type == UpgradeItemNames.HugPowerLevel)
        {
            RefreshList();
        }
    }

    public void RefreshList()
    {
        foreach(SkinListItem item in items)
        {
            item.Refresh();
        }
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when DataController is already destroyed during teardown.
        if(DataController.Instance)
        {
            DataController.Instance.OnUpgradeEvent -= OnUpgradeUpdate;
            DataController.Instance.OnAssetValueChanged -= OnAssetValueChanged;
        }
       
    }
}
