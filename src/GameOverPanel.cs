/*
 * A dialog panel exposing an ad-watch button; Close defers entirely to the base.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverPanel : BaseDialogPanelBehaviour
{
    public Button AdWatchButton;

    public override void Close()
    {
        base.Close();
    }
}
