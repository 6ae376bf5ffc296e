/*
 * Shows a speech balloon that fades in, stays for a duration, fades out and deactivates itself.
 * Show sets the text and sprite and starts the fade-in, Invoke schedules StartClose by name, and
 * OnFadeOut clears IsShow so the next message is accepted.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class TextBallon : MonoBehaviour
{
    public Text message;
    public Image bg;
    public ScreenToWorld worldTarget;

    public Sprite[] LetterSprites;

    public bool IsShow = false;
    public float duration = 3f;
    public float fadeTime = 0.3f;

    List<Graphic> targets = new List<Graphic>();
    void Awake()
    {
        targets.Add(message);
        targets.Add(bg);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Calls made while a balloon is showing or with narration off are dropped. type indexes
    /// LetterSprites, and a non-positive _duration falls back to duration; with defaults the
    /// fade-out starts at 3.3 s and ends near 3.6 s.
    /// </summary>
    public void Show(string _message, int type = 0, float _duration = -1)
    {
        //강제종료되는 버그 수정
        if (IsShow)
        {
            return;
        }

        if (!DataController.Instance.UseNarration)
        {
            return;
        }

        if (_duration <= 0)
            _duration = duration;

        // Activated before StartCoroutine, because coroutines cannot start on an inactive object.
        this.gameObject.SetActive(true);
        bg.sprite = LetterSprites[type];
     
        IsShow = true;
        message.text = _message;
        StartCoroutine(fadeTo(fadeTime, 0, 1));
        Invoke("StartClose", _duration + fadeTime);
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

    IEnumerator fadeTo(float time, float alphaFrom, float alphaTo, Action OnFadeEndCallback = null)
    {
        float delta = 0;
        alphaFrom = Mathf.Clamp(alphaFrom, 0, 1);
        alphaTo = Mathf.Clamp(alphaTo, 0, 1);


        while (delta < time)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                targets[i].color = new Color(targets[i].color.r, targets[i].color.g, targets[i].color.b,
                    Mathf.Lerp(targets[i].color.a, alphaTo, delta / time));
            }

            delta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (OnFadeEndCallback != null)
        {
            OnFadeEndCallback();
        }
    }
}
