/*
 * Runs the main play scene. It sets the drag threshold, then at Start either plays the opening
 * cinematic or runs a short transition before ReadyToPlay enables camera pan, zoom and bounds.
 * Automatic heart generation is turned on when that upgrade is owned, both at Start and through
 * DataController's upgrade event. On first launch the tutorial and a one-time gem gift are shown.
 * A stack of registered objects decides which one may lock panning and zooming.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Com.LuisPedroFonseca.ProCamera2D;

public class PlayManager : Singleton<PlayManager>
{
    public enum PlayState
    {
        Ready,
        Playing,
        Pause,
        End
    }

    public PlayState playState = PlayState.Ready;
    public GameState gameState;

    public TutorialManager TutorialPanel;

    public ProCamera2D mainCam;
    public ProCamera2DPanAndZoom panAndZoom;
    public ProCamera2DNumericBoundaries camBound;
    public ProCamera2DCinematics cinematics;
    public ProCamera2DTransitionsFX camFx;

    public HealingTalkLetter letter;
    public ParticleSystem tabParticle;
    public GameObject TestModeUI;

    /// <summary>
    /// Centimetres per inch, used to turn the cm threshold into pixels.
    /// </summary>
    private const float inchToCm = 2.54f;
    [SerializeField]
    private EventSystem eventSystem;
    /// <summary>
    /// Touch threshold in cm
    /// </summary>
    [SerializeField]
    private float dragThresholdCM = 0.5f;

    /// <summary>
    /// Only the object on top of this stack may change pan and zoom; see ScreenLock.
    /// </summary>
    Stack<GameObject> ScreenLockPriority = new Stack<GameObject>();

    /// <summary>
    /// Set threshold
    /// </summary>
    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            // Pixels are cm * dpi / 2.54, truncated: 0.5 cm at 320 dpi gives 62.99, so 62. If
            // Screen.dpi reports 0, the threshold becomes 0.
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM *
                Screen.dpi / inchToCm);
        }
    }

    private void Awake()
    {
        SetDragThreshold();
    }

    protected override void Start()
    {
        base.Start();

        if(DataController.Instance.IsTestMode)
        {
            TestModeUI.gameObject.SetActive(true);
        }
        else
        {
            TestModeUI.gameObject.SetActive(false);
        }

        playState = PlayState.Ready;
        OnUpgradeEvent();
        // Later upgrades reach OnUpgradeEvent through this subscription, and OnDestroy removes it.
        DataController.Instance.OnUpgradeEvent += OnUpgradeEvent;
        HPGenerator.Instance.PauseGenerateHPPerSec = false;
        if (DataController.Instance.GetUpgradeLevel(UpgradeItemNames.Heart_AutoCreate) >= 1)
        {
            // The UseGenerateHeart check keeps StartGenerateHeart from being started a second
            // time, here or in OnUpgradeEvent.
            if (!HPGenerator.Instance.UseGenerateHeart)
            {
                HPGenerator.Instance.UseGenerateHeart = true;
                HPGenerator.Instance.StartGenerateHeart();
            }
        }

        if(!DataController.Instance.GameStarted)
        {
            // Set first, so any later Start sees it and takes the transition path.
            DataController.Instance.GameStarted = true;
            AudioManager.Instance.UseSnapShot(AudioSnapShots.Normal, 3f);
            cinematics.Play();
        }
        else
        {
            camFx.TransitionEnter();
            // Invoke uses scaled time, so ReadyToPlay waits 0.5 seconds of game time.
            Invoke("ReadyToPlay", 0.5f);
        }

        if(!AudioManager.Instance.IsCurrentPlayingBGM(BGM.MainTheme))
        {
            AudioManager.Instance.PlayBGM(BGM.MainTheme, false, true);
        }
    }

    private void OnDestroy()
    {
        if (DataController.Instance)
        {
            DataController.Instance.OnUpgradeEvent -= OnUpgradeEvent;
        }
    }

    public void ReadyToPlay()
    {
        panAndZoom.enabled = true;
        camBound.enabled = true;
        playState = PlayState.Playing;
        GameUI.Instance.ShowMainMenu();
        if (DataController.GetIsFirstStart())
        {
            // A time scale of 0 pauses scaled-time gameplay while the tutorial is shown;
            // OnTutorialEnd is the callback handed to it.
            Time.timeScale = 0f;
            TutorialPanel.Show(OnTutorialEnd);
        }
        else
        {
            Time.timeScale = 1f;
        }
    }
    void OnTutorialEnd()
    {
        GameUI.Instance.noticeDialog.SetupDialog(TextDataManager.Instance.GetText("UI_TITLE_FIRST_START_GIFT")
            , TextDataManager.Instance.GetText("UI_TEXT_FIRST_START_GIFT")
            , string.Empty, string.Empty);
        GameUI.Instance.noticeDialog.Show(FirstStartGift);
    }
    void FirstStartGift()
    {
        AudioManager.Instance.PlaySFX(SFX.GetGem);
        DataController.Instance.Gem += 50;
    }

    /// <summary>
    /// Defaults to Max so it can be called with no argument; only Heart_AutoCreate has an effect.
    /// </summary>
    public void OnUpgradeEvent(UpgradeItemNames item = UpgradeItemNames.Max)
    {
        if(item == UpgradeItemNames.Heart_AutoCreate)
        {
            if (DataController.Instance.GetUpgradeLevel(UpgradeItemNames.Heart_AutoCreate) >= 1)
            {
                if (!HPGenerator.Instance.UseGenerateHeart)
                {
                    HPGenerator.Instance.UseGenerateHeart = true;
                    HPGenerator.Instance.StartGenerateHeart();
                }
            }
        }
    }


    public void ScreenLock(bool Locking, GameObject _gameObject)
    {
        // Contains is checked first because Peek throws on an empty stack. Only the top locker may
        // toggle pan and zoom.
        if(ScreenLockPriority.Contains(_gameObject) && ScreenLockPriority.Peek() == _gameObject)
        {
            panAndZoom.AllowPan = !Locking;
            panAndZoom.AllowZoom = !Locking;
        }
    }

    public void RegistScreenLocker(GameObject _gameObject)
    {
        if(!ScreenLockPriority.Contains(_gameObject))
        {
            ScreenLockPriority.Push(_gameObject);
        }
    }

    public void UnRegistScreenLocker(GameObject _gameObject)
    {
        // A locker below the top is not removed; it stays registered until everything above it has
        // been popped.
        if(ScreenLockPriority.Contains(_gameObject) && ScreenLockPriority.Peek() == _gameObject)
        {
            ScreenLockPriority.Pop();
        }
    }

    public void CreateHealingLetter(Vector3 position, int textID, LetterType type)
    {
        letter.Create(position, textID, type);
    }
}
