/*
 * Shows a message that fades in with an iTween scale punch, closes after a delay through an Invoke
 * of StartClose, and deactivates itself in OnFadeOut, which also clears IsShow so another Show is
 * accepted.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 일정 시간 뒤 사라지는 메세지 박스.
/// </summary>
public class ToastDialog : MonoBehaviour
{
    public Text message;
    public Image bg;
    
    public bool IsShow = false;
    float duration = 3f;
    float fadeTime = 0.3f;

    List<Graphic> targets = new List<Graphic>();
    void Awake()
    {
        // bg is taken from this object's own Image, replacing any inspector value.
        bg = GetComponent<Image>();

        targets.Add(message);
        targets.Add(bg);

        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        Show(message.text, duration);
    }

    /// <summary>
    /// The duration parameter shadows the field; calls made while showing are ignored, so the first
    /// message stays on screen.
    /// </summary>
    public void Show(string _message, float duration = 3f)
    {
        //강제종료되는 버그 수정
        if (IsShow)
        {
            return;
        }

        this.gameObject.SetActive(true);
        IsShow = true;
        message.text = _message;
        
        StartCoroutine(fadeTo(fadeTime, 0, 1));
        iTween.PunchScale(this.gameObject, Vector3.one * 0.5f, 1f);
        Invoke("StartClose", duration + fadeTime );
    }

    void StartClose()
    {
        StartCoroutine(fadeTo(fadeTime, 1, 0, OnFadeOut));
    }

    void OnFadeOut()
    {
        IsShow = false;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each frame moves both graphics' alpha toward alphaTo by Lerp from their current alpha with
    /// factor delta/time, keeping RGB, and runs the callback once delta reaches time.
    /// </summary>
    IEnumerator fadeTo(float time, float alphaFrom, float alphaTo, Action OnFadeEndCallback = null)
    {
        float delta = 0;
        alphaFrom = Mathf.Clamp(alphaFrom, 0, 1);
        alphaTo = Mathf.Clamp(alphaTo, 0, 1);


        while (delta < time)
        {
            for(int i = 0; i < targets.Count; i ++)
            {
                targets[i].color = new Color(targets[i].color.r, targets[i].color.g, targets[i].color.b,
                    Mathf.Lerp(targets[i].color.a, alphaTo, delta / time));
            }

            delta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if(OnFadeEndCallback != null)
        {
            OnFadeEndCallback();
        }
    }
}
