using UnityEngine;

public partial class HeartIslandListView
{
    /// <summary>
    /// Sets the grid's height to hold its items, one item's height per child.
    /// </summary>
    void ResizeList()
    {
        RectTransform gridRect = grid.GetComponent<RectTransform>();

        float height = 0f;
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            height += grid.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta.y;
        }
        gridRect.sizeDelta = new Vector2(gridRect.sizeDelta.x, height);
    }
}
