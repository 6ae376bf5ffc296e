/*
 * Finds the object named "TitleManager" at start. StartTextShow, a public method with no
 * arguments, forwards to its SetReady.
 */
using UnityEngine;

public class TitleAnimation : MonoBehaviour {
    public TitleManager titleManager;

    private void Start() {
        titleManager = GameObject.Find("TitleManager").GetComponent<TitleManager>();
    }

    public void StartTextShow() {
        titleManager.SetReady();
    }
}
