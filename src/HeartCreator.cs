/*
 * Spawns hearts on the play field and keeps DataController's CreatedHeartList, the count of hearts
 * per level, in step with two capacity gauges. Start rebuilds saved hearts into fixed slots.
 * OnCreateClick checks stock and space, records one new heart at once and spawns its object half a
 * second later. A creating flag, cleared by an Invoke after one second, blocks repeated clicks.
 * Heart evolutions call back into OnUpgradeHeart, and each change ends in UpdateInfo, which
 * redraws the gauges and the island list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeartCreator : MonoBehaviour
{
    public static string RapidCreationOrderName = "RapidCreationOrder";
    public Camera CurrentCamera;
    public HeartObject heartPrefab;
    public Slider MaxHeartSlider;
    public Slider HugHeartSlider;
    public Text MaxHeartText;
    public Text HugHeartText;
    public HeartIslandListView listView;
    public ParticleSystem HeartUpgradeParticle;
    public ParticleSystem HeartEvolutionJump2FX;
    public ParticleSystem HeartEvolutionJump3FX;
    public ParticleSystem HeartCreateParticle;

    public Transform CreatePosition;
    public Transform HeartPositions;

    public TranslateTextData OnNoMoreHeartSpace;

    bool creating = false;
    /// <summary>
    /// Counts creations since the last level-1 heart while rapid creation is owned; Awake reads it
    /// from PlayerPrefs and OnCreateClick writes it back.
    /// </summary>
    public int RapidCreationOrder = 0;
    private float delay = 1.0f;

    void Awake()
    {
        RapidCreationOrder = PlayerPrefs.GetInt(RapidCreationOrderName, 0);
    }
    private void Start()
    {
        int count = 0;
        // Saved hearts are placed highest level first, each taking the next slot: [2, 1] puts the
        // level-1 heart in slot 0 and the level-0 hearts in slots 1 and 2, so HeartPositions needs
        // a child for every saved heart.
        for (int i = DataController.Instance.CreatedHeartList.Count - 1; i >= 0; i--)
        {
            for (int index = 0; index < DataController.Instance.CreatedHeartList[i]; index++)
            {
                CreateHeart(i, true, count);
                count++;
            }
        }
        DataController.Instance.OnUpgradeEvent += OnUpdateUpgrade;
        UpdateInfo();
    }

    private void OnDestroy()
    {
        if (DataController.Instance)
            DataController.Instance.OnUpgradeEvent -= OnUpdateUpgrade;
    }

    public void OnCreateClick()
    {
        if (!creating)
        {
            if (DataController.Instance.HeartAvailableCount <= 0)
            {
                iTween.PunchScale(this.HugHeartSlider.transform.parent.gameObject, Vector3.one * 0.5f, delay);
                Invoke("OnEnableCreate", delay);
            }
            else
            {
                // The total over all levels must stay below the max-evolution power: with a power
                // of 10 the tenth heart is the last one accepted, since the next click tests 10 <=
                // 10 and is rejected.
                if (DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxEvolutionCount) <= GetCreateHeartCount())
                {
                    GameUI.Instance.ShowToast(TextDataManager.Instance.GetText(OnNoMoreHeartSpace), 3.0f);

                    iTween.PunchScale(this.MaxHeartSlider.transform.parent.gameObject, Vector3.one * 0.5f, delay);
                    Invoke("OnEnableCreate", delay);
                    return;
                }
                // Further clicks are ignored until OnEnableCreate runs delay seconds later.
                creating = true;
                if(DataController.Instance.GetUpgradeLevel(UpgradeItemNames.Heart_RapidCreation) > 0)
                {
                    // With a rapid-creation power of 4, orders 0 to 2 spawn level-0 hearts and
                    // count up; at order 3, 3 + 1 >= 4, so a level-1 heart is made and the counter
                    // returns to 0.
                    if (RapidCreationOrder + 1 >= DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_RapidCreation))
                    {
                        print("2단계 하트 창조!");
                        CreateWithDelay(0.5f, 1);
                        RapidCreationOrder = 0;
                    }
                    else
                    {
                        CreateWithDelay(0.5f, 0);
                        RapidCreationOrder++;
                    }
                    PlayerPrefs.SetInt(RapidCreationOrderName, RapidCreationOrder);
                }
                else
                {
                    CreateWithDelay(0.5f, 0);
                }
                HeartCreateParticle.Play();
                UpdateInfo();
                QuestManager.Instance.AddQuestProgress(QuestItems.HeartCreateCount);
                // CreateWithDelay has already changed the list, so this save includes the heart
                // that has not spawned yet.
                DataController.Instance.SaveHeartList();
                Invoke("OnEnableCreate", delay);
            }
        }
    }
    public void CreateWithDelay(float delay, int level)
    {
        // The heart is recorded before its object exists so GetCreateHeartCount and the gauges
        // count it at once; a list no longer than level first gets one zero entry appended.
        if (DataController.Instance.CreatedHeartList.Count <= level)
        {
            DataController.Instance.CreatedHeartList.Add(0);
        }
        DataController.Instance.CreatedHeartList[level] += 1;
        // The available count is only lowered while positive, so this step never takes it below
        // zero.
        if (DataController.Instance.HeartAvailableCount > 0)
            DataController.Instance.HeartAvailableCount--;

        StartCoroutine(this.ieCreateWithDelay(delay, level));
    }
    IEnumerator ieCreateWithDelay(float delay, int level)
    {
        yield return new WaitForSeconds(delay);
        CreateHeart(level);
    }
    public void CreateHeart(int level = 0, bool IsCreatedHeart = false, int position = -1)
    {
        if (DataController.Instance.CreatedHeartList.Count == 0)
        {
            level = 0;
        }
        // Pooled objects may be reused, so position, level, sprite, callback and camera are all
        // set again below.
        HeartObject heart = ObjectPool.current.GetObject(heartPrefab.gameObject).GetComponent<HeartObject>();
        heart.gameObject.SetActive(true);
        heart.transform.SetParent(CreatePosition, false);
        // Restored hearts sit in their saved slot; new ones start at CreatePosition and are pushed
        // by AddForce.
        if (IsCreatedHeart)
        {
            heart.transform.position = this.HeartPositions.transform.GetChild(position).position;
        }
        else
        {
            heart.transform.position = CreatePosition.position;
            heart.AddForce();
        }
        heart.HeartLevel = level;
        heart.UpdateSprite();
        heart.OnUpgradeHeart = OnUpgradeHeart;
        heart.GetComponent<DragableObject>().currentCamera = CurrentCamera;

        AudioManager.Instance.PlaySFX(SFX.Create);

        UpdateInfo();
    }

    void OnUpgradeHeart(Vector3 position, int evoltionCount)
    {
        // Bigger evolution jumps get their own effect and a higher PlaySFX value: a jump of 3 uses
        // 1.5, 2 uses 1.2, any other count 1.0.
        if (evoltionCount == 3)
        {
            HeartEvolutionJump3FX.transform.position = position;
            HeartEvolutionJump3FX.Play();
            AudioManager.Instance.PlaySFX(SFX.CombineSFX, 1.5f);
        }
        else if (evoltionCount == 2)
        {
            HeartEvolutionJump2FX.transform.position = position;
            HeartEvolutionJump2FX.Play();
            AudioManager.Instance.PlaySFX(SFX.CombineSFX, 1.2f);
        }
        else
        {
            HeartUpgradeParticle.transform.position = position;
            HeartUpgradeParticle.Play();
            AudioManager.Instance.PlaySFX(SFX.CombineSFX, 1.0f);
        }
        DataController.Instance.SaveAll();
        UpdateInfo();
    }

    private void OnEnable()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        // Skipped while inactive; OnEnable runs it again so the gauges catch up.
        if (!gameObject.activeSelf)
            return;

        // For example, 3 hearts against a power of 10 give a slider value of 0.3 and the text 3 /
        // 10; the float cast stops integer division from truncating to 0.
        MaxHeartSlider.value = GetCreateHeartCount() / (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxEvolutionCount);
        HugHeartSlider.value = DataController.Instance.HeartAvailableCount / (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount);

        MaxHeartText.text = GetCreateHeartCount() + " / " + DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxEvolutionCount);
        HugHeartText.text = DataController.Instance.HeartAvailableCount + " / " + DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_MaxCreateCount);

        listView.RefreshData();
    }

    void OnEnableCreate()
    {
        creating = false;
    }

    int GetCreateHeartCount()
    {
        int count = 0;
        for (int i = 0; i < DataController.Instance.CreatedHeartList.Count; i++)
        {
            count += DataController.Instance.CreatedHeartList[i];
        }
        return count;
    }

    public void OnUpdateUpgrade(UpgradeItemNames item)
    {
        // Only these two upgrades change the gauge denominators, so other upgrades are ignored.
        if (item == UpgradeItemNames.Heart_MaxCreateCount
            || item == UpgradeItemNames.Heart_MaxEvolutionCount)
        {
            UpdateInfo();
        }
    }
}
