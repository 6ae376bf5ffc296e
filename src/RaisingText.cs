/*
 * Animates a floating UI text from a start position in one of four directions, fading it out over
 * the second half of the move. At the end it deactivates itself and passes its GameObject to an
 * optional callback. Play resets position, scale, alpha, speed and direction, so one instance can
 * be reused. Update moves it each frame while IsPlaying and UseRising are both true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class RaisingText : MonoBehaviour {
    bool IsPlaying = false;
    Direction moveDirection;
    Vector3 moveVector;
    Vector3 startPosition;
    Text thisText;
    float speed = 5.0f;
    float moveDistance = 10.0f;
    Action<GameObject> OnEnd;

    RectTransform rectTransform;

    /// <summary>
    /// When false, Update does nothing, so a played text stays at its start, fully visible and
    /// active.
    /// </summary>
    public bool UseRising = true;

    public Color color {
        get { return thisText.color; }
        set { thisText.color = value; }
    }

    void Awake() {
        thisText = GetComponent<Text>();
        rectTransform = GetComponent<RectTransform>();
    }

    void Start() {

    }

    Vector3 worldToScreen(Vector3 world) {
        return Camera.main.WorldToScreenPoint(world);
    }

    public void Play(string text, float screenDistance, Vector3 startPosition, Direction direction, float speed = 5.0f, Action<GameObject> OnEndCallback = null) {
        gameObject.SetActive(true);
        IsPlaying = true;
        this.speed = speed;
        this.startPosition = startPosition;
        moveDistance = screenDistance;
        thisText.text = text;

        rectTransform.position = startPosition;
        rectTransform.localScale = Vector3.one;
        OnEnd = OnEndCallback;
        thisText.color = new Color(thisText.color.r, thisText.color.g, thisText.color.b, 1);
        // A direction outside the four cases keeps the moveVector from the previous Play.
        switch (direction) {
            case Direction.Top:
                moveVector = Vector3.up;
                break;
            case Direction.Bottom:
                moveVector = Vector3.down;
                break;
            case Direction.Left:
                moveVector = Vector3.left;
                break;
            case Direction.Right:
                moveVector = Vector3.right;
                break;
        }
    }

    void Update() {
        if (IsPlaying == false) return;
        if (UseRising == false) return;

        // Distance is measured before this frame's move, so the end check below uses the position
        // from the previous frame.
        float distance = Vector3.Distance(startPosition, rectTransform.position);
        float fadeStart = 0.5f;
        float progress = distance / moveDistance;
        // Speed is in position units per second, since it is scaled by Time.deltaTime.
        rectTransform.position += moveVector * speed * Time.deltaTime;
        // For the first half, progress minus 0.5 is negative and clamps to 0, so alpha stays 1.
        // After that, alpha falls linearly to 0; with moveDistance 10 and distance 7.5,
        // (7.5-5)/(10-5) = 0.5 gives alpha 0.5.
        thisText.color = new Color(thisText.color.r, thisText.color.g, thisText.color.b, 1 - Mathf.Clamp((progress < fadeStart ? (progress - fadeStart) : (distance - (moveDistance * fadeStart)) / (moveDistance - (moveDistance * fadeStart))), 0f, 1f));
        if (distance >= moveDistance) {
            IsPlaying = false;
            if(OnEnd != null) OnEnd.Invoke(this.gameObject);
            gameObject.SetActive(false);
        }
    }
}
