using UnityEngine;

/// <summary>
/// Blinks a SpriteRenderer's alpha; a Renderer that is not a SpriteRenderer leaves targetImage
/// null.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class TwinkleSprite : MonoBehaviour
{
    public Vector2 AlphaRange;
    SpriteRenderer targetImage;

    [Range(0.0f, 10.0f)]
    public float speed = 1;

    bool IsStarted = true;
    void Start()
    {
        targetImage = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        //Lerp 와 PingPong을 이용한 이미지 Alpha값 제어
        if (IsStarted)
        {
            targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b,
                 Mathf.PingPong(Time.timeSinceLevelLoad * speed, 1) + AlphaRange.x);
        }
    }

    //깜박임 중단하기. 지정 Alpha  0 또는 1값을 설정하는 대신 Flash 중단.
    public void Stop(bool isShow = true)
    {
        IsStarted = false;
        targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b, isShow ? 1 : 0);
    }

    //깜박임 다시 시작
    public void Play()
    {
        IsStarted = true;
    }
}
