using UnityEngine;

public class TestObject : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Hides itself on start, so it is visible only in the editor.
        this.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
