/*
 * Runs the heart station on the main screen. A coroutine fills a timer and spawns pooled heart
 * monsters at random spots inside a box collider, up to a cap set by upgrades, and gives each new
 * monster a heart half, a full heart or a gem. Heart pieces passed to AddHeart fill a left half
 * and a right half. When both halves are set they become one counted heart in DataController, and
 * that count sets the height of the heart sprite. Awake restores the monster list, the half-heart
 * state and the spawn order from PlayerPrefs before the coroutine starts. A double tap opens the
 * combine game, and OnQuit returns from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrimeHeart : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs keys for this component's saved data; changing a string leaves earlier saves
    /// unread under the old key.
    /// </summary>
    public static string FullHeartMonOrderName = "FullHeartMonOrder";
    public static string HeartMonListName = "HeartMonList";
    public static string HugMonHeartStateName = "HugMonHeartState";
    public static string LastHeartStateName = "LastHeartState";
    public static string IsFirstFullHeartName = "IsIsFirstFullHeart";
    /// <summary>
    /// Its starting height, read in Awake, is the full-height reference; UpdateState rescales the
    /// height from the heart count.
    /// </summary>
    public SpriteRenderer FullHeart;

    public SpriteRenderer[] PipeSpriteRenderers;

    public ParticleSystem[] Bubbles;
    public GameObject[] TwinkleLights;
    public Image HeartMonCreateTimer;
    public Image NoHeartMonProductionIcon;
    public GameObject UIHeartCombineMenu;

    public GameObject EmptyHeart;
    public GameObject HeartLeft;
    public GameObject HeartRight;
    public GameObject HeartFull;


    public GameObject[] HeartMonPrefabs;

    public GameObject heartCombineGame;

    public Transform HeartMons;
    public ParticleSystem HeartCreateParticle;
    public ParticleSystem HeartFullParticle;

    public bool HeartLeftFilled = false;
    public bool HeartRightFilled = false;
    /// <summary>
    /// Seconds gathered toward the next spawn. It is reset only when a monster is spawned, so
    /// progress is kept while spawning is paused.
    /// </summary>
    public float HeartMonCreateProgressTime = 0.0f;
    /// <summary>
    /// Awake and OnUpdateUpgrade overwrite this from upgrade data, so the inspector value is only a
    /// default.
    /// </summary>
    public float HeartMonCreateTime = 5f;
    public int MaxHeartMonCount = 5;
    /// <summary>
    /// Raised by CreateHeartMon, including for monsters restored on load; the spawner runs only
    /// while this is below MaxHeartMonCount.
    /// </summary>
    public int CurrentHeartMonCount = 0;
    /// <summary>
    /// Alternates between HalfLeft and HalfRight on ordinary spawns, so two ordinary spawns in a
    /// row carry one whole heart between them.
    /// </summary>
    public HeartState nextHeartType = HeartState.HalfLeft;
    public BoxCollider2D HeartMonCreateArea;

    private float TimeDelta = 0f;

    private float HeartMonCreateTimerDefHeight = 1f;


    public bool IsFull = false;

    public bool Clickable = true;
    private float FullHeartFillingValue;

    /// <summary>
    /// Probability from 0 to 1, compared against Random.Range(0f, 1f); 0.01 makes about one
    /// ordinary spawn in a hundred a gem monster.
    /// </summary>
    public float SpecialHeartMonChance = 0.01f;
    public int GemHeartMonRewardAmount = 5;

    /// <summary>
    /// Counts spawns since the last guaranteed full-heart monster; it is saved to PlayerPrefs on
    /// each spawn that draws a heart.
    /// </summary>
    private int FullHeartMonOrder = 0;
    public string HeartMonsterListData = string.Empty;

    public TouchGuider firstGuide;
    /// <summary>
    /// Keeps the pipe animation from being triggered again on every frame while one spawn is in
    /// progress.
    /// </summary>
    private bool HeartMonGenerateStart = false;
    public bool CanCreateHeartMon = true;

    /// <summary>
    /// Upgrade values are read first, and the list is loaded before the halves are restored. Loaded
    /// monsters are created with force set, so they skip the visibility filter and the heart roll.
    /// </summary>
    void Awake()
    {
        MaxHeartMonCount = (int)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartMon_MaxCount);
        HeartMonCreateTime = (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartMon_CreateTime);

        FullHeartMonOrder = PlayerPrefs.GetInt(FullHeartMonOrderName, 0);
        SpecialHeartMonChance = (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.IncreaseSpecialHeartMonChance);

        FullHeartFillingValue = FullHeart.size.y;
        DataController.Instance.OnUpgradeEvent += OnUpdateUpgrade;
        HPGenerator.Instance.OnHeartGenerated += OnHeartGenerated;

        UIHeartCombineMenu.SetActive(false);
        LoadHeartMonList();

        // The saved value adds 1 for the left half and 2 for the right, so 0 is empty, 1 is left
        // only, 2 is right only and anything else is treated as both halves, meaning full.
        int saveState = LoadHugMonHeartState();
        if (saveState == 0)
        {
            HeartLeftFilled = false;
            HeartRightFilled = false;
            IsFull = false;
        }
        else if (saveState == 1)
        {
            HeartLeftFilled = true;
            HeartRightFilled = false;
            IsFull = false;
        }
        else if (saveState == 2)
        {
            HeartLeftFilled = false;
            HeartRightFilled = true;
            IsFull = false;
        }
        else
        {
            HeartLeftFilled = true;
            HeartRightFilled = true;
            IsFull = true;
        }

        // Sets the no-production icon before the first frame so it is right from the start.
        CheckCanCreateHeartMon();
    }

    /// <summary>
    /// Starts the spawner after Awake has loaded the list, so CurrentHeartMonCount already counts
    /// the restored monsters.
    /// </summary>
    void Start()
    {
        SetHeartMonCreateAni(false);
        StartCoroutine(ieHeartMonCreator());
    }

    /// <summary>
    /// 이벤트 해제
    /// </summary>
    void OnDestroy()
    {
        if (DataController.Instance)
            DataController.Instance.OnUpgradeEvent -= OnUpdateUpgrade;
        if (HPGenerator.Instance)
        {
            HPGenerator.Instance.OnHeartGenerated -= OnHeartGenerated;
        }
    }

    /// <summary>
    /// Each pipe renderer needs an Animator that has "Active" and "Deactive" triggers; the bubbles
    /// play or stop together with it.
    /// </summary>
    public void SetHeartMonCreateAni(bool IsActive)
    {
        for (int i = 0; i < PipeSpriteRenderers.Length; i++)
        {
            PipeSpriteRenderers[i].GetComponent<Animator>().SetTrigger(IsActive ? "Active" : "Deactive");
        }
        for (int i = 0; i < Bubbles.Length; i++)
        {
            if (IsActive)
                Bubbles[i].Play();
            else
                Bubbles[i].Stop();
        }
    }

    private void OnHeartGenerated()
    {
        AddHeart(HeartState.Full);
    }

    #region SaveHeartMonAndHeart


    /// <summary>
    /// Example: left only saves 1, right only saves 2, and both save 3. IsFull is not stored; Awake
    /// derives it from 3.
    /// </summary>
    public void SaveHugMonHeartState()
    {
        int saveValue = (HeartLeftFilled ? 1 : 0) + (HeartRightFilled ? 2 : 0);


        PlayerPrefs.SetInt(HugMonHeartStateName, saveValue);
    }

    public int LoadHugMonHeartState()
    {
        return PlayerPrefs.GetInt(HugMonHeartStateName, 0);
    }

    /// <summary>
    /// Writes the monsters as "type#heart" entries joined by "|", using the enum numbers, for
    /// example "2#1|0#3". Monsters in the Hugging state are left out and are not restored. It also
    /// stores nextHeartType and flushes with PlayerPrefs.Save.
    /// </summary>
    public void SaveHeartMonList()
    {
        StringBuilder sb = new StringBuilder();
        HeartMonsterListData = string.Empty;
        for (int i = 0; i < HeartMons.childCount; i++)
        {
            HeartMonster hm = HeartMons.GetChild(i).GetComponent<HeartMonster>();
            if (hm != null)
            {
                if (hm.currentState == HeartMonster.MonsterState.Hugging)
                {
                    continue;
                }
                sb.Append(((int)hm.monsterType).ToString() + "#" + ((int)hm.heart).ToString());
                // The separator depends on the child index, so a skipped last child leaves a
                // trailing "|"; the loader ignores the empty entry this makes.
                if (i < HeartMons.childCount - 1)
                {
                    sb.Append("|");
                }
            }
        }
        HeartMonsterListData = sb.ToString();


        PlayerPrefs.SetString(HeartMonListName, sb.ToString());


        PlayerPrefs.SetInt(LastHeartStateName, (int)nextHeartType);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the current children to the pool first, so loading rebuilds the list from the save
    /// alone.
    /// </summary>
    public void LoadHeartMonList()
    {
        //Data Load Start
        for (int i = HeartMons.childCount; i > 0; i--)
        {
            // Always takes child 0 because the pooled child leaves HeartMons. The count is read
            // once, before the children start to leave.
            ObjectPool.current.PoolObject(HeartMons.GetChild(0).gameObject);
        }
        HeartMonsterListData = PlayerPrefs.GetString(HeartMonListName, string.Empty);
        string[] heartMonsterData = HeartMonsterListData.Split('|');

        //Data Load
        for (int i = 0; i < heartMonsterData.Length; i++)
        {
            // Split gives empty strings for an empty save and for a trailing separator; these are
            // skipped.
            if (heartMonsterData[i] != string.Empty)
            {
                string[] HeartMonsterStructureData = heartMonsterData[i].Split('#');
                // An entry with too few parts or a part that is not a number throws here; it is
                // logged and skipped, and the other entries still load.
                try
                {
                    HeartMonsterType type = (HeartMonsterType)int.Parse(HeartMonsterStructureData[0]);
                    HeartState heart = (HeartState)int.Parse(HeartMonsterStructureData[1]);

                    // A stored heart other than Empty is given to the monster directly, with no
                    // lights, sound or change to the spawn order; a stored Empty goes through the
                    // normal heart roll.
                    CreateHeartMon(true, type, heart);
                }
                catch
                {
                    Debug.LogWarning("하트몬 불러오기 실패 : " + heartMonsterData[i]);
                }

            }
        }

        // Falls back to enum value 1 when nothing has been saved.
        nextHeartType = (HeartState)PlayerPrefs.GetInt(LastHeartStateName, 1);
    }

    #endregion

    void OnEnable()
    {
        UpdateState();
    }

    void OnUpdateUpgrade(UpgradeItemNames item)
    {
        // Heart_MaxCreateCount is included because it changes the fill ratio that UpdateState
        // draws.
        if (item == UpgradeItemNames.HeartMon_MaxCount ||
            item == UpgradeItemNames.HeartMon_CreateTime ||
            item == UpgradeItemNames.Heart_MaxCreateCount)
        {
            MaxHeartMonCount = (int)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartMon_MaxCount);
            HeartMonCreateTime = (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartMon_CreateTime);
            UpdateState();
        }
        else if (item == UpgradeItemNames.IncreaseSpecialHeartMonChance)
        {
            SpecialHeartMonChance = (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.IncreaseSpecialHeartMonChance);

        }
    }

    #region Mon

    /// <summary>
    /// Runs each frame while there is room and at least one monster type is visible. Example: with
    /// a create time of 5, after 2.5 s the timer fill is 0.5, and at 5 s a monster is spawned, the
    /// list is saved and the pipes stop. If there is still room, the check below restarts the
    /// animation in the same frame.
    /// </summary>
    IEnumerator ieHeartMonCreator()
    {
        while (true)
        {
            if (MaxHeartMonCount > CurrentHeartMonCount && CanCreateHeartMon)
            {//몬 생성
                HeartMonCreateProgressTime += Time.deltaTime;

                HeartMonCreateTimer.fillAmount = HeartMonCreateProgressTime / HeartMonCreateTime;

                if (HeartMonCreateProgressTime >= HeartMonCreateTime)
                {
                    HeartMonCreateProgressTime = 0f;
                    CreateHeartMon();
                    HeartMonGenerateStart = false;
                    SaveHeartMonList();
                    SetHeartMonCreateAni(false);
                }

                if (MaxHeartMonCount > CurrentHeartMonCount && HeartMonGenerateStart == false)
                {
                    SetHeartMonCreateAni(true);
                    HeartMonGenerateStart = true;
                }
            }

            yield return null;
        }
    }

    float deltaTime = 0f;
    /// <summary>
    /// Polls the visibility settings so that changing which monster types are shown stops or
    /// resumes the spawner.
    /// </summary>
    void Update()
    {
        deltaTime += Time.deltaTime;

        if (deltaTime > 0.5f)
        {
            CheckCanCreateHeartMon();
        }
    }

    /// <summary>
    /// Returns true at the first type index below Max whose visibility setting is 1; a missing key
    /// counts as visible. The icon is shown only when every type is hidden.
    /// </summary>
    bool CheckCanCreateHeartMon()
    {
        for (int i = 0; i < (int)HeartMonsterType.Max; i++)
        {
            if (PlayerPrefs.GetInt(DataController.HeartMonVisibleSettingName + i, 1) == 1)
            {
                CanCreateHeartMon = true;
                NoHeartMonProductionIcon.gameObject.SetActive(false);
                return true;
            }
        }

        CanCreateHeartMon = false;
        NoHeartMonProductionIcon.gameObject.SetActive(true);
        return false;
    }


    /// <summary>
    /// Uses only the collider's offset and size, not its transform. Example: offset (0,0) and size
    /// (20,10) give top 5, bottom -5, left -10 and right 10. Any other direction returns -1.
    /// </summary>
    public float GetBoundary(Direction direction)
    {
        float result = 0f;
        switch (direction)
        {
            case Direction.Top:
                result = HeartMonCreateArea.offset.y + HeartMonCreateArea.size.y * 0.5f;
                break;
            case Direction.Bottom:
                result = HeartMonCreateArea.offset.y - HeartMonCreateArea.size.y * 0.5f;
                break;
            case Direction.Left:
                result = HeartMonCreateArea.offset.x - HeartMonCreateArea.size.x * 0.5f;
                break;
            case Direction.Right:
                result = HeartMonCreateArea.offset.x + HeartMonCreateArea.size.x * 0.5f;
                break;
            default:
                result = -1f;
                break;
        }
        return result;
    }

    /// <summary>
    /// Spawns at once, with no timer, whenever there is room. CreateHeartMon still returns without
    /// spawning when no type is visible, but the save and the animation stop still run.
    /// </summary>
    public void CreateHeartRandomMon()
    {
        if (MaxHeartMonCount > CurrentHeartMonCount)
        {//몬 생성
            HeartMonCreateProgressTime = 0f;
            CreateHeartMon();
            HeartMonGenerateStart = false;
            SaveHeartMonList();
            SetHeartMonCreateAni(false);
        }
    }

    public bool CanCreateHeartMonType(HeartMonsterType type)
    {
        return PlayerPrefs.GetInt(DataController.HeartMonVisibleSettingName + (int)type, 1) == 1;
    }

    /// <summary>
    /// Type Max picks a prefab index at random. Without force, hidden types are drawn again through
    /// the loop below. The result is placed 3 units inside each edge of the area; with a 20 by 10
    /// area centred on zero, x falls in -7..7 and y in -2..2. These collider-local bounds are set
    /// as the world position.
    /// </summary>
    public void CreateHeartMon(bool force = false, HeartMonsterType type = HeartMonsterType.Max, HeartState heart = HeartState.Empty)
    {
        //Random monster
        int typeNumber = (int)type;
        if (type == HeartMonsterType.Max)
        {

            typeNumber = Random.Range(0, HeartMonPrefabs.Length);
        }
        if (!force)
        {
            List<int> availableHeartMonList = new List<int>();
            for (int i = 0; i < HeartMonPrefabs.Length; i++)
            {
                availableHeartMonList.Add(i);
            }

            int candidateIndex = typeNumber;
            // Draws again until a visible type comes up, taking candidates out of the list as it
            // goes. candidateIndex indexes the list, which starts out matching the type numbers. When one
            // candidate is left it is used even if hidden.
            while (!CanCreateHeartMonType((HeartMonsterType)typeNumber) && CanCreateHeartMon) //만들 수 없는 몬스터 이면
            {
                try
                {
                    availableHeartMonList.RemoveAt(candidateIndex);
                } catch
                {
                    print(availableHeartMonList.Count);
                }
                candidateIndex = Random.Range(0, availableHeartMonList.Count);
                typeNumber = availableHeartMonList[candidateIndex];
                //리스트에 ui 몬스터가 선택됬으나, 만들 수 있을 때
                if (availableHeartMonList.Count == 1)
                {
                    typeNumber = availableHeartMonList[0];
                    break;
                }
            }

            if (!CanCreateHeartMon) return;
        }

        //Create monster Start
        GameObject monster = ObjectPool.current.GetObject(HeartMonPrefabs[typeNumber]);
        //create range
        float monsterCreateTopBoundary = GetBoundary(Direction.Top);
        float monsterCreateBottomBoundary = GetBoundary(Direction.Bottom);
        float monsterCreateLeftBoundary = GetBoundary(Direction.Left);
        float monsterCreateRightBoundary = GetBoundary(Direction.Right);

        float x = Random.Range(monsterCreateLeftBoundary + 3, monsterCreateRightBoundary - 3);
        float y = Random.Range(monsterCreateBottomBoundary + 3, monsterCreateTopBoundary - 3);

        //Heart Monster setting
        monster.GetComponent<HeartMonster>().monsterType = (HeartMonsterType)typeNumber;
        monster.transform.SetParent(HeartMons, false);
        monster.transform.position = new Vector2(x, y);
        monster.SetActive(true);

        if (heart == HeartState.Empty)
        {
            // Gives the guaranteed full heart once the order reaches the upgrade value. Example:
            // with a value of 10, after nine other spawns the order is 9, 9 + 1 >= 10, so the
            // tenth spawn carries a full heart and the order goes back to 0. Gem spawns also count
            // toward the order.
            if (FullHeartMonOrder + 1 >= DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartMon_FullHeart))
            {
                monster.GetComponent<HeartMonster>().OnBirth(HeartMonCreateArea, HeartState.Full);
                FullHeartMonOrder = 0;
                TwinkleLights[0].gameObject.SetActive(true);
                TwinkleLights[1].gameObject.SetActive(true);
            }
            else
            {
                if (Random.Range(0f, 1f) <= SpecialHeartMonChance)
                {
                    monster.GetComponent<HeartMonster>().OnBirth(HeartMonCreateArea, HeartState.Gem);
                }
                else
                {
                    monster.GetComponent<HeartMonster>().OnBirth(HeartMonCreateArea, nextHeartType);
                    if (nextHeartType == HeartState.HalfLeft)
                    {
                        TwinkleLights[0].gameObject.SetActive(true);
                        nextHeartType = HeartState.HalfRight;
                    }
                    else
                    {
                        TwinkleLights[1].gameObject.SetActive(true);
                        nextHeartType = HeartState.HalfLeft;
                    }
                }

                FullHeartMonOrder++;
            }
            // Restarting the Invoke keeps the lights on for 0.75 s after the latest spawn.
            CancelInvoke("TurnOffLights");
            Invoke("TurnOffLights", 0.75f);
            PlayerPrefs.SetInt(FullHeartMonOrderName, FullHeartMonOrder);

            AudioManager.Instance.PlaySFX(SFX.HeartMonCreate, 1f);
        }
        else
        {
            monster.GetComponent<HeartMonster>().OnBirth(HeartMonCreateArea, heart);
        }

        CurrentHeartMonCount++;
        //Create monster End
    }


    void TurnOffLights()
    {
        TwinkleLights[0].gameObject.SetActive(false);
        TwinkleLights[1].gameObject.SetActive(false);
    }

    #endregion

    #region Heart
    /// <summary>
    /// Sets the fill height to available over max times the reference height; with max 10, 4
    /// available and a reference of 2, the height is 0.8. At max it shows the full heart, sets both
    /// halves and shows the guide the first time only. When the count falls below max after being
    /// full, both halves are cleared.
    /// </summary>
    public void UpdateState()
    {
        HeartLeft.SetActive(HeartLeftFilled);
        HeartRight.SetActive(HeartRightFilled);
        HeartFull.SetActive(IsFull);

        float fillingValue = DataController.Instance.HeartAvailableCount / (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount) * FullHeartFillingValue;
        FullHeart.size = new Vector2(FullHeart.size.x, fillingValue);


        if (DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount) == DataController.Instance.HeartAvailableCount)
        {
            if (PlayerPrefs.GetInt(IsFirstFullHeartName, 0) == 0)
            {
                PlayerPrefs.SetInt(IsFirstFullHeartName, 1);
                firstGuide.PanelRoot.gameObject.SetActive(true);
            }

            IsFull = true;

            HeartFullParticle.Play();
            HeartLeftFilled = true;
            HeartRightFilled = true;

            HeartLeft.SetActive(HeartLeftFilled);
            HeartRight.SetActive(HeartRightFilled);
            HeartFull.SetActive(IsFull);
        }
        else
        {
            HeartFullParticle.Stop();
            if (IsFull)
            {
                HeartLeftFilled = false;
                HeartRightFilled = false;

                HeartLeft.SetActive(HeartLeftFilled);
                HeartRight.SetActive(HeartRightFilled);

                IsFull = false;
                HeartFull.SetActive(IsFull);
            }
        }
    }


    /// <summary>
    /// Uses exact equality with the upgrade maximum.
    /// </summary>
    bool IsHeartFull()
    {
        return (DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount) == DataController.Instance.HeartAvailableCount);
    }

    /// <summary>
    /// While full, only gems are accepted. A half is accepted only if its side is still empty, a
    /// full heart is accepted whenever the heart is not full, and Empty never is.
    /// </summary>
    public bool CanGetHeart(HeartState heartType)
    {
        bool result = false;
        if (heartType != HeartState.Gem && IsHeartFull())
        {//풀하트일경우 false
            return false;
        }
        switch (heartType)
        {
            case HeartState.Empty:
                break;
            case HeartState.HalfLeft:
                result = !HeartLeftFilled;
                break;
            case HeartState.HalfRight:
                result = !HeartRightFilled;
                break;
            case HeartState.Full:
                result = true;
                break;
            case HeartState.Gem:
                result = true;
                break;
        }
        return result;
    }

    /// <summary>
    /// Full takes priority, then left, then right, so with both halves set it reports HalfLeft.
    /// </summary>
    public HeartState GetHeartState()
    {
        if (IsHeartFull())
            return HeartState.Full;
        if (HeartLeftFilled)
        {
            return HeartState.HalfLeft;
        }
        else if (HeartRightFilled)
        {
            return HeartState.HalfRight;
        }


        return HeartState.Empty;
    }


    /// <summary>
    /// Pulses for 3 s. PingPong goes from 0 to 0.5 and back over one second, so red runs from 0.7
    /// to 0.95 and green and blue from 0.5 to 1.0; alpha is kept. At the end the colour is set to
    /// white.
    /// </summary>
    IEnumerator HeartWarning(SpriteRenderer target)
    {
        float deltaTime = 0f;
        while (deltaTime <= 3f)
        {
            float pulse = Mathf.PingPong(deltaTime * 1f, 0.5f);
            target.color = new Color(pulse * 0.5f + 0.7f, pulse + 0.5f, pulse + 0.5f, target.color.a);
            deltaTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        target.color = Color.white;
    }

    public void AddHeart(HeartState heartType)
    {
        // Hearts other than gems that arrive while full are dropped. The warning flash is played
        // instead and no half is kept.
        if (heartType != HeartState.Gem && IsHeartFull())
        {// 이미 최고로 차있을 경우
            StopCoroutine("HeartWarning");
            // Started by name so that the StopCoroutine call above can end a flash that is already
            // running before a new one starts.
            StartCoroutine("HeartWarning", FullHeart);
            return;
        }

        switch (heartType)
        {
            case HeartState.Empty:
                break;
            case HeartState.HalfLeft:
                HeartLeftFilled = true;
                break;
            case HeartState.HalfRight:
                HeartRightFilled = true;
                break;
            case HeartState.Full:
                break;
            case HeartState.Gem:
                break;
        }
        // A full heart adds one counted heart without touching the halves. Example of combining:
        // with left already set, a HalfRight makes both true, which adds one heart and clears both
        // halves.
        if (heartType == HeartState.Full)
        {
            AddHeart(1);
        }
        else if (heartType == HeartState.Gem)
        {
            DataController.Instance.Gem += GemHeartMonRewardAmount;
        }
        else if (HeartLeftFilled && HeartRightFilled)
        {
            AddHeart(1);
            HeartLeftFilled = false;
            HeartRightFilled = false;
        }

        UpdateState();
    }

    /// <summary>
    /// Adds only if the total stays at or under the maximum, or adds nothing at all. Example: with
    /// max 10, 9 available and a count of 2, the total would be 11, so nothing is added;
    /// UpdateState still runs.
    /// </summary>
    public void AddHeart(int count = 1)
    {

        if (DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount) >= DataController.Instance.HeartAvailableCount + count)
        {
            DataController.Instance.HeartAvailableCount += count;
            HeartCreateParticle.Play();
        }
        UpdateState();
    }

    #endregion


    /// <summary>
    /// Taps counted within the 0.3 s window begun by the first tap.
    /// </summary>
    int tapCount = 0;
    /// <summary>
    /// HeartCombine 화면 접속 이벤트
    /// </summary>
    public void OnPrimeHeartClick()
    {
        if (PlayManager.Instance.playState != PlayManager.PlayState.Playing) return;


        // Taps over UI with pointer id 0 are ignored, and so are taps while Clickable is off.
        if (EventSystem.current.IsPointerOverGameObject(0) == false && Clickable)
        {

            if (tapCount < 2)
            {
                if (tapCount <= 0)
                    Invoke(nameof(TapCheck), 0.3f);
                tapCount++;

            }
        }
    }

    /// <summary>
    /// Only exactly two taps in the window enter the combine screen; the count is reset in every
    /// case.
    /// </summary>
    void TapCheck()
    {
        switch (tapCount)
        {
            case 2:
                IntoPrimeHeart();
                break;
        }
        tapCount = 0;
    }

    /// <summary>
    /// Needs a scene object named "Player" with a DragableObject. Dragging, clicking and the timer
    /// stay off until OnQuit turns them back on.
    /// </summary>
    public void IntoPrimeHeart()
    {
        GameObject.Find("Player").GetComponent<DragableObject>().IsDragable = false;
        GameUI.Instance.StartCinematic(CinematicType.IntoThePrimeHeart);
        Clickable = false;
        HeartMonCreateTimer.enabled = false;

        
        AudioManager.Instance.PlaySFX(SFX.IntoThePrimeHeart, 1f);

        AudioManager.Instance.ChangeBGM(BGM.HeartPuzzle, 1f, 2f);
    }

    public void OnEndCombineGame()
    {
        GameObject.Find("Player").GetComponent<DragableObject>().IsDragable = true;
    }

    void OnMouseUpAsButton()
    {
        OnPrimeHeartClick();
    }


    /// <summary>
    /// Calls UpdateState first so the heart display shows changes made during the combine game.
    /// </summary>
    public void OnQuit()
    {
        UpdateState();
        OnEndCombineGame();
        Clickable = true;
        HeartMonCreateTimer.enabled = true;

        GameUI.Instance.StartCinematic(CinematicType.ExitFromPrimeHeart);
        AudioManager.Instance.ChangeBGM(BGM.MainTheme, 1f, 2f);
    }


}
