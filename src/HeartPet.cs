/*
 * Sets sprite sorting order from local height; y = -1.25 gives 12.
 */
using UnityEngine;

public class HeartPet : MonoBehaviour
{
    private SpriteRenderer sr;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sortingOrder = (int)Mathf.Abs(transform.localPosition.y * 10);
    }
}
