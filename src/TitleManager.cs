/*
 * Runs the title scene: Start loads saved data, optionally asks whether to enable test mode, then
 * plays the first cinematic. While IsTitlePosition is set and the title is not ready, a press
 * skips the title animation and calls SetReady, which starts the blinking prompt and marks the
 * title ready half a second later. Once the title is ready, a press plays the second cinematic,
 * and CinematicEnded loads the Game scene. Escape toggles the quit panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;

public class TitleManager : MonoBehaviour
{
    public bool IsTitlePosition { // false = start, true = title
        set; get;
    }
    private bool IsReady = false;

    public Text TouchToStartText;
    public Text CompanyText;
    public Image LogoImage;

    public ProCamera2DCinematics[] cinematics;
    public GameObject QuitMessagePanel;

    public YesNoDialog TestDialog;
    public Animator TitleAnim;
    public bool TestDialogShow = false;

    void Start()
    {
        DataController.Instance.LoadData();
        // Test mode is reset on every title load and set again only through the dialog's first
        // callback.
        DataController.Instance.IsTestMode = false;

        if (TestDialogShow)
        {
            TestDialog.Show(EnableTestMode, StartGame);
        } else
        {
            StartGame();
        }
    }

    void StartGame()
    {
        cinematics[0].Play();
    }

    void EnableTestMode()
    {
        DataController.Instance.IsTestMode = true;
        StartGame();
    }

    void Ready()
    {
        IsReady = true;
    }

    IEnumerator TitleAppearAnimation()
    {
        StartCoroutine(pingpongAlpahText(TouchToStartText, 0.5f));
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Each frame lerps from the current alpha rather than the starting one, so the fade eases out;
    /// the colour is forced to white.
    /// </summary>
    IEnumerator fadeToText(Graphic target, float time, float alphaTo)
    {
        float delta = 0;
        alphaTo = Mathf.Clamp(alphaTo, 0, 1);
        while (delta < time)
        {
            target.color = new Color(1,1,1, Mathf.Lerp(target.color.a, alphaTo, delta / time));
            delta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator pingpongAlpahText(Text target, float speed = 1, float maxAlpha = 1, float time = 0)
    {
        // A time of 0 blinks until the coroutine is stopped; a negative time becomes 0.1 seconds.
        if (time < 0)
        {
            time = 0.1f;
        }

        float startTime = Time.time;
        maxAlpha = Mathf.Clamp(maxAlpha, 0, 1);
        while (true)
        {
            if (time > 0)
            {
                if ((Time.time - startTime) > time) break;
            }
            // PingPong moves alpha between 0 and maxAlpha: with speed 0.5 and maxAlpha 1, alpha
            // peaks at 2 seconds and returns to 0 at 4.
            target.color = new Color(1, 1, 1, Mathf.PingPong((Time.time - startTime) * speed, maxAlpha));
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    public void SetReady()
    {
        TouchToStartText.gameObject.SetActive(true);
        StartCoroutine(pingpongAlpahText(TouchToStartText, 0.5f));
        // A press does not start the second cinematic until Ready runs half a second later.
        Invoke("Ready", 0.5f);
    }

    public void PlayBGM()
    {
        AudioManager.Instance.PlayBGM(BGM.MainTheme, false, true);
        AudioManager.Instance.UseSnapShot(AudioSnapShots.IntroHighPass);
    }

    void Update()
    {
        // GetMouseButton is true on every frame the button is held, and a touch also counts as
        // button 0 when touches simulate the mouse.
        if (Input.GetMouseButton(0))
        {
            if (IsReady)
            {
                // Only touch input is checked against UI, on every frame the touch is held; a mouse
                // click over UI still starts the cinematic.
                if (Input.touchCount > 0)
                {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        Debug.Log("Touched the UI");
                        return;
                    }
                }

                cinematics[1].Play();
            }else
            {
                if (IsTitlePosition)
                {
                    TitleAnim.SetTrigger("Skip");
                    SetReady();
                }
            }
        } else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is checked only on frames when no press is held.
            if (QuitMessagePanel.gameObject.activeSelf)
            {
                QuitMessagePanel.gameObject.SetActive(false);
            } else
            {
                QuitMessagePanel.gameObject.SetActive(true);
            }
        }
    }

    public void CinematicEnded()
    {
        SceneManager.LoadScene("Game");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
