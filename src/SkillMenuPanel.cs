/*
 * Slides this panel horizontally to reveal or hide it, swapping the toggle button's sprite and
 * nudging the button. Start converts the slide distance to screen units via MainCanvas's
 * scaleFactor. It also turns MovingSpeed from slides per second into units per second. Moveable
 * blocks a second slide while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillMenuPanel : MonoBehaviour {
    public Sprite ShowSprite;
    public Sprite HideSprite;
    public Image ButtonImage;
    public RectTransform ButtonRect;

    public bool IsReveal = false;
    RectTransform thisRect;
    float slideDistance;
    Vector3 buttonOriginalPosition;

    bool Moveable = true;

    [Range(0.01f, 5)]
    public float MovingSpeed = 1f;

    void Start() {
        thisRect = GetComponent<RectTransform>();
        Canvas canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
        // Example: panel width 300, button width 60 and scale factor 2 give (300 - 60 - 6) * 2 =
        // 468.
        slideDistance = (thisRect.rect.width - ButtonRect.rect.width - 6.0f) * canvas.scaleFactor;
        // With the default factor of 1, a full slide takes about one second; 0.5 makes it take
        // about two.
        MovingSpeed = slideDistance * MovingSpeed;
        buttonOriginalPosition = ButtonImage.transform.localPosition;
    }

    public void OnClick() {
        StartCoroutine(ieScrollPanel());
    }

    IEnumerator ieScrollPanel() {
        // A click during a slide starts a coroutine that exits at once.
        if (Moveable) {
            Vector3 startPosition = transform.position;
            Moveable = false;
            float movingLength = 0;
            while (movingLength < slideDistance) {
                if (!IsReveal) {
                    transform.position = new Vector3(transform.position.x + MovingSpeed * Time.deltaTime, transform.position.y, transform.position.z);
                } else {
                    transform.position = new Vector3(transform.position.x - MovingSpeed * Time.deltaTime, transform.position.y, transform.position.z);
                }
                movingLength += MovingSpeed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            if (!IsReveal) {
                // Snaps to the exact end point, removing the overshoot left by frame-sized steps.
                transform.position = new Vector3(startPosition.x + slideDistance, startPosition.y, startPosition.z);
                ButtonImage.sprite = HideSprite;
                // While revealed, the button sits 4 units left of its original local position.
                ButtonImage.transform.localPosition = new Vector3(buttonOriginalPosition.x - 4, ButtonImage.transform.localPosition.y, ButtonImage.transform.localPosition.z);
            } else {
                transform.position = new Vector3(startPosition.x - slideDistance, startPosition.y, startPosition.z);
                ButtonImage.sprite = ShowSprite;
                ButtonImage.transform.localPosition = new Vector3(buttonOriginalPosition.x, ButtonImage.transform.localPosition.y, ButtonImage.transform.localPosition.z);
            }

            // The flip happens only after the move, so the direction test inside the loop stays
            // fixed for the whole slide.
            IsReveal = !IsReveal;
            Moveable = true;
        }
        yield return null;
    }
}
