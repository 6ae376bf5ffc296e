/*
 * Keeps open dialog panels on a public stack; IsPanelShowing is true only while that stack exists
 * and holds at least one panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogPanelManager : Singleton<DialogPanelManager>
{
    private BaseDialogPanelBehaviour curPanel;

    public Stack<BaseDialogPanelBehaviour> panelStack = new Stack<BaseDialogPanelBehaviour>();

    public bool IsPanelShowing
    {
        get
        {
            if (panelStack == null)
                return false;

            if (panelStack.Count > 0)
                return true;

            return false;
        }
    }

}
