/*
 * Draws one block from a HeartMonBlockData and answers whether the player may hug it from a given
 * side.
 */
using UnityEngine;

public class HeartMonBlock : MonoBehaviour {

    public Sprite[] heartMonSprites;
    public SpriteRenderer spriteRenderer;
    public HeartMonBlockData data;
    public GameObject SpecialMonster;
	

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // data기반으로 블럭 생성.
    public void ApplyData(HeartMonBlockData _data)
    {
        data = _data;

        spriteRenderer.sprite = heartMonSprites[(int)_data.type];
        SpecialMonster.SetActive(data.IsSpecial);

        // 왼쪽으로 바라볼때..
        if (data.SeeingLeft)
        {
            spriteRenderer.flipX = true;
            if (data.IsSpecial)
            {
                SpecialMonster.transform.localScale = new Vector3(-1, 1, 1);
                transform.position = new Vector3(0f, transform.position.y, transform.position.z);
            }
            else
            {
                transform.position = new Vector3(-0.5f, transform.position.y, transform.position.z);
            }
        }
        else
        {
            spriteRenderer.flipX = false;
            if (data.IsSpecial)
            {
                SpecialMonster.transform.localScale = new Vector3(1, 1, 1);
                transform.position = new Vector3(0, transform.position.y, transform.position.z);
            }
            else
            {
                transform.position = new Vector3(0.5f, transform.position.y, transform.position.z);
            }
        }
    }

    public bool CheckCanHug(bool playerLeft)
    {
        // A special block accepts either side; otherwise the player must stand on the side the
        // block faces, so SeeingLeft true needs playerLeft true.
        if(data.IsSpecial == true)
        {
            return true;
        }
        if(data.SeeingLeft == playerLeft)
        {
            return true;
        }
        return false;
    }
}
