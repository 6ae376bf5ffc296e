/*
 * A component with an empty Awake; it holds no state or behaviour.
 */
using UnityEngine;

public class GiftManager : MonoBehaviour {

    
	void Awake () {
	}

}
