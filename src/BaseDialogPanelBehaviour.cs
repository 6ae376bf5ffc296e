using UnityEngine;

/// <summary>
/// Base of the dialog panels kept in DialogPanelManager's panelStack.
/// </summary>
public class BaseDialogPanelBehaviour : MonoBehaviour
{
    /// <summary>
    /// Hides the panel and takes it off the stack when it is the top entry.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
        DialogPanelManager manager = Singleton<DialogPanelManager>.Instance;
        if (manager != null && manager.panelStack.Count > 0 && manager.panelStack.Peek() == this)
        {
            manager.panelStack.Pop();
        }
    }
}
