/*
 * Drives the lobby interface: counters, the panel area, dialogs, admire mode and the back key.
 * Start subscribes to the HP generator and data controller events and OnDestroy unsubscribes, so
 * the labels follow healing power, gems and upgrades as they change. The children of PanelArea act
 * as mutually exclusive panels: opening one closes the rest. IsUIDisplaying and ClosePanelArea let
 * the Escape key close anything open before it offers the quit prompt. Other methods pass requests
 * on to the toast, balloon, popup and dialog components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Com.LuisPedroFonseca.ProCamera2D;

public class GameUI : Singleton<GameUI>
{
    

    public GameObject LobbyPanel;
    public GameObject MainMenues;
    public GameObject LobbyBottomBar;

    public GameObject HugPowerBar;
    public GameObject EventMessagePanel;

    public ConfigPanel configPanel;
    public GameObject QuitMessagePanel;
    public HeartIslandUnlockDialog heartIslandUnlockDialog;
    public YesNoDialog yesnoDialog;
    public YesNoDialog noticeDialog;

    

    public Text HealingPowerText;
    public Text GemCountText;
    public Text HugPowerText;
    public Text HpPerSecText;
    

    public GameObject PanelArea;
    public Button AdmireModeButton;
    public Button EndAdmireModeButton;
    public Button EditIslandPositionButton;

    public GameObject SkillPanel;

    public ToastDialog toastDialog;
    public TextBallon textBallon;
    public NewHeartPopup newHeartPopup;
    Vector3 MainMenuOriginalPosition;
    bool UIHide;

    public GameObject HPperSecRaisingTextPrefab;
    public RectTransform HPperSecTextPosition;

    public ProCamera2DCinematics[] Cinematics;

    public Sprite MainMenuClosed;
    public Sprite MainMenuOpened;
    public Image MainMenuButtonImage;

    // Use this for initialization
    protected override void Start() {
        base.Start();
        HPGenerator.Instance.OnGenerateHPPerSec += OnGenerateHPPerSec;
        // Looked up by name in the scene, replacing any Inspector value; if no object has that
        // name, this line throws.
        HPperSecTextPosition = GameObject.Find("HPperSecStartPosition").GetComponent<RectTransform>();
        DataController.Instance.OnAssetValueChanged += OnAssetValueChanged;
        DataController.Instance.OnUpgradeEvent += OnUpgradeUpdate;
        // Shows the starting values once; after this only the events update them.
        HugPowerText.text = BigNumber.NumberFormat(DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel), 0);
        HpPerSecText.text = BigNumber.NumberFormat(HPGenerator.Instance.HPPerSecond, 0);
        HealingPowerText.text = BigNumber.NumberFormat(DataController.Instance.HealingPower, 0);
        GemCountText.text = DataController.Instance.Gem.ToString();
        ClosePanelArea();
        // Recorded before the shift below so ShowMainMenu can return the menu to its laid-out
        // position.
        MainMenuOriginalPosition = MainMenues.transform.position;
        if (DataController.Instance.GameStarted == false)
        {
            // Before the game starts, the menus are pushed off screen (500 up, 200 left), and
            // UIHide marks them for ShowMainMenu.
            MainMenues.transform.position += Vector3.up * 500;
            SkillPanel.transform.position += Vector3.left * 200;
            UIHide = true;
        }
    }


    public void ShowMainMenu()
    {
        // Runs only once per hide. The skill panel moves 200 right from its current position,
        // undoing the shift made in Start.
        if (UIHide)
        {
            iTween.MoveTo(MainMenues, MainMenuOriginalPosition, 0.5f);
            iTween.MoveTo(SkillPanel, SkillPanel.transform.position + Vector3.right * 200, 0.5f);
            UIHide = false;
        }
    }

    public void OnMainMenuClick(GameObject target)
    {
        // Any sprite other than the closed one counts as open, so the icon flips to closed;
        // ShowPanelArea toggles the panel itself.
        if(MainMenuButtonImage.sprite != MainMenuClosed)
        {
            MainMenuButtonImage.sprite = MainMenuClosed;
        }
        else
        {
            MainMenuButtonImage.sprite = MainMenuOpened;
        }

        ShowPanelArea(target);
    }

    public void OnUpgradeUpdate(UpgradeItemNames type)
    {
        // Only hug power and heart pet upgrades change these labels; other upgrade types are
        // ignored.
        switch (type)
        {
            case UpgradeItemNames.HugPowerLevel:
                HugPowerText.text = BigNumber.NumberFormat(DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel), 0);
                break;
            case UpgradeItemNames.HeartPetLevel:
                // The per-second rate is recalculated first so the label shows the upgraded value.
                HPGenerator.Instance.CalculateHPperSecond();
                HpPerSecText.text = BigNumber.NumberFormat(HPGenerator.Instance.HPPerSecond, 0);
                break;
        }
    }

    private void OnAssetValueChanged(double hp, int gem)
    {
        HealingPowerText.text = BigNumber.NumberFormat(hp, 0);
        // The gem label reads the controller's current Gem value, not the argument.
        GemCountText.text = DataController.Instance.Gem.ToString();
    }

    private void OnDestroy()
    {
        // The singletons may already be gone when this object is destroyed, so each unsubscription
        // checks first.
        if (HPGenerator.Instance != null)
        {
            HPGenerator.Instance.OnGenerateHPPerSec -= OnGenerateHPPerSec;
        }

        if (DataController.Instance != null)
        {
            DataController.Instance.OnAssetValueChanged -= OnAssetValueChanged;
            DataController.Instance.OnUpgradeEvent -= OnUpgradeUpdate;
        }
    }

    public void ShowPanelArea(int index)
    {
        AudioManager.Instance.PlaySFX(SFX.Button);
        // Toggles the child at index and closes every other one; an index outside the child range
        // just closes them all. Unlike the GameObject overload, closing the chosen panel does not
        // call ClosePanelArea.
        for (int i = 0; i < PanelArea.transform.childCount; i++)
        {
            if (i != index)
                PanelArea.transform.GetChild(i).gameObject.SetActive(false);
            else
            {
                PanelArea.transform.GetChild(i).gameObject.SetActive(!PanelArea.transform.GetChild(i).gameObject.activeSelf);
            }
        }

    }

    public void ShowPanelArea(GameObject targetObject)
    {
        AudioManager.Instance.PlaySFX(SFX.Button);
        for (int i = 0; i < PanelArea.transform.childCount; i++)
        {
            // Matched by reference; a target that is not a direct child of PanelArea leaves every
            // panel closed.
            if (PanelArea.transform.GetChild(i).gameObject != targetObject)
                PanelArea.transform.GetChild(i).gameObject.SetActive(false);
            else
            {
                PanelArea.transform.GetChild(i).gameObject.SetActive(!PanelArea.transform.GetChild(i).gameObject.activeSelf);
                // When the click closed the target, ClosePanelArea also hides the settings and
                // quit panels.
                if (!PanelArea.transform.GetChild(i).gameObject.activeSelf)
                {
                    ClosePanelArea();
                }
            }
        }

    }

    public void ShowNewHeartPopup(int heartLevel)
    {
        newHeartPopup.Show(heartLevel);
    }

    /// <summary>
    /// Also hides the settings window and the quit prompt, so one back press clears every open panel.
    /// </summary>
    public void ClosePanelArea()
    {
        for (int i = 0; i < PanelArea.transform.childCount; i++)
            PanelArea.transform.GetChild(i).gameObject.SetActive(false);

        configPanel.gameObject.SetActive(false);

        if (QuitMessagePanel.gameObject.activeSelf)
            QuitMessagePanel.gameObject.SetActive(false);
    }

    public void OnGenerateHPPerSec(double amount)
    {
        // The label reads the controller's total rather than adding amount, since the generator
        // has already added it before raising the event.
        HealingPowerText.text = BigNumber.NumberFormat(DataController.Instance.HealingPower, 0);

        if (HPperSecRaisingTextPrefab != null)
        {
            // A pooled label is parented to the bottom bar without keeping its world position.
            // ReleasePoolingObject is passed as the callback that returns it to the pool.
            RaisingText text = ObjectPool.current.GetObject(HPperSecRaisingTextPrefab).GetComponent<RaisingText>();
            text.transform.SetParent(LobbyBottomBar.transform, false);
            text.Play("+"+BigNumber.NumberFormat(amount, 0), 20, HPperSecTextPosition.position, Direction.Top, 20, ReleasePoolingObject);
        }
    }

    public void ReleasePoolingObject(GameObject obj)
    {
        ObjectPool.current.PoolObject(obj);
    }

    public void UpdateHealingPowerText(string text)
    {
        
    }

    public void ShowToast(string message, float time = 3f)
    {
        toastDialog.Show(message, time);
    }

    public void ShowEventMessage(Sprite sprite, string popupTitle, string title)
    {
        EventMessagePanel.SetActive(true);
        heartIslandUnlockDialog.SetUpDialog(sprite, popupTitle, title);
        heartIslandUnlockDialog.Show();
    }

    public void ShowTextBallon(string message, int type)
    {
        textBallon.Show(message, type);
    }

    public void AdmireMode(bool enable)
    {
        // Entering admire mode hides the bottom bar and panels, resets the camera size and allows
        // zoom only while admiring. Leaving reverses each toggle.
        LobbyBottomBar.SetActive(!enable);
        PanelArea.SetActive(!enable);
        Camera.main.GetComponent<ProCamera2DPanAndZoom>().ProCamera2D.ResetSize();
        Camera.main.GetComponent<ProCamera2DPanAndZoom>().AllowZoom = enable;
        AdmireModeButton.gameObject.SetActive(!enable);
        EndAdmireModeButton.gameObject.SetActive(enable);
        EditIslandPositionButton.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Moves target from its start position at 10 units per second; Lerp clamps the fraction at 1,
    /// so after arrival it holds the end point. The loop ends only once target is within 0.01 and 3
    /// seconds have passed, e.g. a 5-unit move arrives after 0.5 s but the coroutine runs for 3 s.
    /// </summary>
    IEnumerator moveTo(Transform target, Vector3 targetPosition)
    {
        Vector3 startMarker = target.position;
        Vector3 endMarker = targetPosition;
        float speed = 10.0f;


        float startTime = Time.time;
        float journeyLength = Vector3.Distance(startMarker, endMarker);

        while (Vector3.Distance(target.position, endMarker) >= 0.01f || Time.time - startTime < 3f)       
        {
            float distCovered = (Time.time - startTime) * speed;
            float fracJourney = distCovered / journeyLength;
            target.transform.position = Vector3.Lerp(startMarker, endMarker, fracJourney);
            yield return new WaitForEndOfFrame();
        }

        print("Move End");

    }

    //카메라 경계 반환
    public float GetBoundary(Direction direction)
    {
        ProCamera2DNumericBoundaries bound = Camera.main.GetComponent<ProCamera2DNumericBoundaries>();
        float boundary = 0f;
        // Directions other than the four sides return -1.
        switch (direction)
        {
            case Direction.Top:
                boundary = bound.TopBoundary;
                break;
            case Direction.Bottom:
                boundary = bound.BottomBoundary;
                break;
            case Direction.Left:
                boundary = bound.LeftBoundary;
                break;
            case Direction.Right:
                boundary = bound.RightBoundary;
                break;
            default:
                boundary = -1f;
                break;
        }

        return boundary;
    }


    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void MainUIVisible(bool isShow)
    {
        LobbyPanel.gameObject.SetActive(isShow);
    }

    public void StartCinematic(CinematicType type)
    {
        // The enum value indexes the array, so Cinematics must be ordered to match CinematicType.
        Cinematics[(int)type].Play();
    }

    public bool IsUIDisplaying()
    {
        // True if any panel, the settings window or the quit prompt is active, the same set that
        // ClosePanelArea hides.
        for (int i = 0; i < PanelArea.transform.childCount; i++)
            if (PanelArea.transform.GetChild(i).gameObject.activeSelf)
                return true;

        if (configPanel.gameObject.activeSelf)
            return true;
        if (QuitMessagePanel.gameObject.activeSelf)
            return true;

        return false;
    }


    void Update()
    {
        // On Android the back button arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEscapeButton();
        }
    }


    public void OnEscapeButton()
    {
        // A press closes whatever is open; a press with nothing open shows the quit prompt.
        if (IsUIDisplaying())
            ClosePanelArea();
        else
            QuitMessagePanel.gameObject.SetActive(true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

}
