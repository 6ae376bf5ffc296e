/*
 * Applies a skin by ID. It records the ID in DataController and PlayerPrefs, loads the animator
 * controller named "HugMonAni/HugMonType" plus the ID from Resources, and rebinds the animator.
 * Start reapplies the saved ID, so ID 2 loads "HugMonAni/HugMonType2".
 */
using UnityEngine;
using Boomlagoon.JSON;

public class SkinManager : MonoBehaviour {

    public Animator anim;

    int CurrentSkinID;

    void Start () {
        ApplySkin(DataController.Instance.CurrentSkinID);
	}

    public void ApplySkin(int skinID) {
        CurrentSkinID = skinID;
        DataController.Instance.CurrentSkinID = CurrentSkinID;
        PlayerPrefs.SetInt(DataController.CurrentSkinIDName, skinID);
        anim.runtimeAnimatorController = Resources.Load("HugMonAni/HugMonType" + CurrentSkinID) as RuntimeAnimatorController;
        anim.Rebind();
    }
	
}
