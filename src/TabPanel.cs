/*
 * Runs a set of tabs where one is shown at a time. TabPanel's Awake collects TabObject children,
 * numbers them and subscribes to their selection event; each TabObject hides itself in its own
 * Awake, and TabPanel's Start selects the first tab. A clicked tab shows its content and reports
 * its index, and the panel then deactivates every other tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TabObject : MonoBehaviour
{
    public event Action<int> OnTabSelect;

    [HideInInspector]
    public TabPanel thisPanel;

    [HideInInspector]
    public int Index = -1;

    public bool Selected = false;
    public Button tabButton;
    public Text tabButtonText;
    public GameObject tabContent;

    public Color SelectedTextColor;
    public Color UnselectedTextColor;

    void Awake()
    {
        OnTabDeactive();
    }

    public void OnTabButtonClick()
    {
        tabContent.SetActive(true);
        // Selected state and highlight are set only when a listener exists, so a tab not
        // registered with a TabPanel shows its content without looking selected.
        if (OnTabSelect != null)
        {
            OnTabSelect(Index);
            Selected = true;
            tabButton.image.color = new Color(1f, 1f, 1f, 1f);
            tabButtonText.color = SelectedTextColor;
        }
    }

    //다른 탭이 선택되면 현재 탭비활성화
    public void OnTabDeactive()
    {
        Selected = false;
        tabButton.image.color = new Color(1f, 1f, 1f, 0f);
        tabButtonText.color = UnselectedTextColor;
        tabContent.SetActive(false);
    }
}

public class TabPanel : MonoBehaviour
{
    public int currentTabIndex = 0;
    TabObject[] tabs;

    public int Count
    {
        get
        {
            if (tabs != null)
            {
                return tabs.Length;
            }
            else
                return 0;
        }
    }

    void Awake()
    {
        //자식을 검색하여 TabObject 초기 설정.
        tabs = GetComponentsInChildren<TabObject>();
        
        // Indices follow GetComponentsInChildren order, which skips inactive children by default.
        int index = 0;
        foreach(TabObject t in tabs)
        {
            t.thisPanel = this;
            t.OnTabSelect += OnTabSelected;
            t.Index = index;
            index++;
        }
    }

    // Use this for initialization
    public void Start()
    {
        if (Count > 0)
        {
            tabs[0].OnTabButtonClick();
        }
    }

    public void OnTabSelected(int tabIndex)
    {
        currentTabIndex = tabIndex;

        foreach (TabObject t in tabs)
        {
            if (t.Index != tabIndex)
            {
                t.OnTabDeactive();
            }
        }
    }
}
