/*
 * Pulses a Text's alpha between 0 and 1 with Mathf.PingPong, and also the alpha of an Outline on
 * the same object if one exists at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TwinkleText : MonoBehaviour
{
    Text targetText;
    Outline outline;
    bool hasOutline = false;

    [Range(0.0f, 10.0f)]
    public float speed = 1;

    bool IsStarted = true;
    void Start()
    {
        targetText = GetComponent<Text>();
        outline = GetComponent<Outline>();

        if(outline != null)
        {
            hasOutline = true;
        }
    }

    void Update()
    {
        //Lerp 와 PingPong을 이용한 이미지 Alpha값 제어
        if (IsStarted)
        {
            // Uses Time.timeSinceLevelLoad, so texts with the same speed blink in step; speed 2
            // completes a full fade-out and fade-in every second.
            targetText.color = new Color(targetText.color.r, targetText.color.g, targetText.color.b,
                 Mathf.PingPong(Time.timeSinceLevelLoad * speed, 1) );

            if(hasOutline)
            {
                outline.effectColor = new Color(outline.effectColor.r, outline.effectColor.g, outline.effectColor.b,
                     Mathf.PingPong(Time.timeSinceLevelLoad * speed, 1));
            }
        }
    }

    //깜박임 중단하기. 지정 Alpha  0 또는 1값을 설정하는 대신 Flash 중단.
    public void Stop(bool isShow = true)
    {
        // Stop sets only the text alpha; the outline keeps its last pulsed alpha.
        IsStarted = false;
        targetText.color = new Color(targetText.color.r, targetText.color.g, targetText.color.b, isShow ? 1 : 0);
    }

    //깜박임 다시 시작
    public void Play()
    {
        IsStarted = true;
    }
}
