/*
 * Toggles a screen lock. Locking shows the first lock button, registers with PlayManager, then
 * locks; unlocking shows the second button, unlocks, then unregisters. ChangeState picks between
 * the two by IsLock.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenLocker : MonoBehaviour {
    public Button[] LockButtons;
    public bool IsLock = false;

    public void StartScreenLock() {
        // LockButtons needs at least two entries, and the first entry's presence decides whether
        // both are toggled.
        if(LockButtons[0] != null) {
            LockButtons[0].gameObject.SetActive(true);
            LockButtons[1].gameObject.SetActive(false);
        }
        PlayManager.Instance.RegistScreenLocker(this.gameObject);
        PlayManager.Instance.ScreenLock(true, this.gameObject);
        IsLock = true;
    }

    public void EndScreenLock() {
        if (LockButtons[1] != null) {
            LockButtons[0].gameObject.SetActive(false);
            LockButtons[1].gameObject.SetActive(true);
        }
        PlayManager.Instance.ScreenLock(false, this.gameObject);
        PlayManager.Instance.UnRegistScreenLocker(this.gameObject);
        IsLock = false;
    }

    public void ChangeState() {
        if (IsLock == false) {
            StartScreenLock();
        } else {
            EndScreenLock();
        }
    }
}
