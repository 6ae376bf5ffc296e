using UnityEngine;

/// <summary>
/// Base of the dialog panels kept in DialogPanelManager's panelStack.
/// </summary>
public class BaseDialogPanelBehaviour : MonoBehaviour
{
    /// <summary>
    /// Hides the panel.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }
}
