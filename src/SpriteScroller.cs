/*
 * Scrolls the material's texture along x. In independent mode the offset moves at a constant speed
 * per second. Otherwise the offset follows the object's world x, scaled by localScale and speed.
 */
using UnityEngine;

public class SpriteScroller : MonoBehaviour {
    public bool isIndependent;
    public float speed = 1;
    private Material thisMaterial;

    public Color color = Color.white ;
    void Start () {
        // Renderer.material returns this renderer's own instance, so the color and offset changes
        // do not touch other renderers that share the material.
        thisMaterial = GetComponent<Renderer> ().material;
        thisMaterial.color = color;
    }

    void Update () {
        Vector2 newOffset = thisMaterial.mainTextureOffset;
        if(isIndependent) {
            newOffset.x = newOffset.x + (speed * Time.deltaTime);
        }
        else {
            // For example, an x of 10 with a scale of 2 and a speed of 5 gives an offset of 1.
            newOffset.x = (transform.position.x / transform.localScale.x) / speed;
        }
        thisMaterial.mainTextureOffset = newOffset;
    }
}
