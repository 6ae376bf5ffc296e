/*
 * Pulses an Image's alpha with Mathf.PingPong while optionally spinning it around Z; Stop freezes
 * it fully visible or hidden, and Play resumes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TwinkleImage : MonoBehaviour
{
    public Vector2 AlphaRange;
    Image targetImage;

    [Range(0.0f, 10.0f)]
    public float speed = 1;

    bool IsStarted = true;

    public bool Rotate = true;
    public float RotateSpeed = 1;
    void Start()
    {
        targetImage = GetComponent<Image>();
    }

    void Update()
    {
        //Lerp 와 PingPong을 이용한 이미지 Alpha값 제어
        if (IsStarted)
        {
            // Alpha runs from AlphaRange.x to AlphaRange.x + 1; with speed 1 and AlphaRange.x 0.2,
            // at 1.5 s PingPong gives 0.5 and alpha 0.7. Using Time.timeSinceLevelLoad keeps
            // images with equal speed in phase.
            targetImage.color = new Color(targetImage.color.r, targetImage.color.g, targetImage.color.b,
                 Mathf.PingPong(Time.timeSinceLevelLoad * speed, 1) + AlphaRange.x);

            if(Rotate)
            {
                targetImage.transform.Rotate(Vector3.forward * RotateSpeed * Time.deltaTime);
            }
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
