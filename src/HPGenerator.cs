/*
 * Produces healing power over time and times automatic heart creation. Start builds one island
 * generator per unlocked heart island and computes the per-second rate from unlocked heart pets.
 * It then starts a coroutine that adds that rate to DataController's HealingPower about once a
 * second and raises OnGenerateHPPerSec. Heart creation runs in a separate coroutine started by
 * StartGenerateHeart. It reports progress through OnGenerateHeart and OnHeartCreating and saves
 * its countdown to PlayerPrefs. The Use flags end the loops; the Pause flags suspend them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Serializable so the (time left, total time) progress event can be wired in the Inspector.
/// </summary>
[Serializable]
public class ProgressEvent : UnityEvent<float, float>
{

}

public class HPGenerator : Singleton<HPGenerator>
{
    public double HPPerSecond = 0;
    public bool UseGenerateHPPerSec = true;
    public bool UseGenerateHeart = false;
    public bool PauseGenerateHPPerSec;
    public bool PauseGenerateHeart;
    public HeartIslandHPGenerator hiGeneratorPrefab;
    public Dictionary<int, HeartIslandHPGenerator> hiGenerators = new Dictionary<int, HeartIslandHPGenerator>();

    public ProgressEvent OnHeartCreating;
    public event Action<double> OnGenerateHPPerSec;
    public event Action<float, float> OnGenerateHeart;
    public event Action OnHeartGenerated;
    float CreateHeartTimeLeft;
    float CreateHeartTime;



    protected override void Start()
    {
        base.Start();

        // Created here when nothing was assigned, so the event exists even without Inspector
        // wiring.
        if (OnHeartCreating == null)
            OnHeartCreating = new ProgressEvent();

        InitializeHeartIsland();

        CalculateHPperSecond();
        StartCoroutine(GenerateHPPerSec());
    }

    void InitializeHeartIsland()
    {
        // Island IDs are 1-based, so index i checks island i+1. One island is checked per entry in
        // CreatedHeartList, and only those with unlockLevel above zero get a generator.
        for (int i = 0; i < DataController.Instance.CreatedHeartList.Count; i++)
        {
            HeartIslandData heartIsland = HeartIslandDataManager.Instance.GetHeartIslandData(i+1);

            if (heartIsland == null) continue;
            if (heartIsland.unlockLevel > 0)
            {
                AddHIGenerator(heartIsland.IslandID);
            }
        }
    }

    public void AddHIGenerator(int _heartIslandID)
    {
        // Adding an ID that already has a generator does nothing.
        if (!hiGenerators.ContainsKey(_heartIslandID))
        {
            HeartIslandHPGenerator generator = Instantiate(hiGeneratorPrefab);
            generator.transform.SetParent(this.transform);
            
            generator.ConstructIsland(HeartIslandDataManager.Instance.GetHeartIslandData(_heartIslandID));

            hiGenerators.Add(_heartIslandID, generator);
        }
    }

    public HeartIslandHPGenerator GetHIGenerator(int _heartIslandID)
    {
        if (hiGenerators.ContainsKey(_heartIslandID))
        {
            return hiGenerators[_heartIslandID];
        }
        return null;
    }



    public void GenerateHP(HPGenerateType key)
    {
        // Only Hug produces HP here; other types do nothing.
        switch (key)
        {
            case HPGenerateType.Hug:
                DataController.Instance.HealingPower
                    += DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel);
                break;
        }
    }

    /// <summary>
    /// Each call starts a separate coroutine, and all of them share CreateHeartTimeLeft and
    /// CreateHeartTime.
    /// </summary>
    public void StartGenerateHeart()
    {
        StartCoroutine(GenerateHeart());
    }

    IEnumerator GenerateHeart()
    {
        
        float deltaPass = 0;
        float saveTime = 0;
        // The total time comes from the auto-create upgrade. A saved time left resumes an earlier
        // countdown; without one, a full cycle starts.
        CreateHeartTime = (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_AutoCreate);
        CreateHeartTimeLeft = PlayerPrefs.GetFloat(DataController.CreateHeartTimeLeftName, CreateHeartTime);

        while (UseGenerateHeart)
        {
            if (!PauseGenerateHeart)
            {
                // Counts down each frame unless paused. OnGenerateHeart fires every frame,
                // OnHeartCreating at most about every 0.2 s, and the time left is saved about once
                // a second so a restart resumes near where it stopped.
                while (CreateHeartTimeLeft >= 0)
                {
                    if (!PauseGenerateHeart)
                        CreateHeartTimeLeft -= Time.deltaTime;
                    deltaPass += Time.deltaTime;
                    saveTime += Time.deltaTime;
                    if (OnGenerateHeart != null)
                        OnGenerateHeart(CreateHeartTimeLeft, CreateHeartTime);
                    if (OnHeartCreating != null && deltaPass > 0.2f)
                    {
                        OnHeartCreating.Invoke(CreateHeartTimeLeft, CreateHeartTime);
                        deltaPass = 0;
                    }
                    if (saveTime >= 1f)
                    {
                        PlayerPrefs.SetFloat(DataController.CreateHeartTimeLeftName, CreateHeartTimeLeft);
                        saveTime = 0;
                    }

                    yield return new WaitForEndOfFrame();
                }
                // The inner loop ends once the time left drops below zero, e.g. a 10 s period with
                // no pause fires this just after 10 s.
                if (OnHeartGenerated != null)
                    OnHeartGenerated();
            }
            // After each heart, and also while paused, the next cycle restarts from a full period
            // read again from the upgrade. An upgrade bought mid-cycle therefore applies from the
            // next cycle.
            yield return new WaitForEndOfFrame();
            CreateHeartTime = (float)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_AutoCreate);
            CreateHeartTimeLeft = CreateHeartTime;
        }
    }

    //매 초마다 생성될 HP량 계산
    public void CalculateHPperSecond()
    {
        // Rebuilt from zero on each call. Pets with IDs 1 to dataCount are checked, and every
        // unlocked pet adds the power for its level.
        HPPerSecond = 0;

        for (int i = 0; i < HeartPetDataManager.Instance.dataCount; i++)
        {
            HeartPetData heartPetData = HeartPetDataManager.Instance.GetData(i + 1);
            
            if (heartPetData.unlockLevel > 0)
            {
                HPPerSecond += DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartPetLevel, 0,
                    heartPetData.requiredHugLevel, heartPetData.Level);
            }
        }
        
    }

    IEnumerator GenerateHPPerSec()
    {
        while (UseGenerateHPPerSec)
        {
            // While paused, the coroutine only waits a frame and checks again, adding nothing.
            if (!PauseGenerateHPPerSec)
            {
                // A zero rate skips both the addition and the event, so no floating text appears.
                if (HPPerSecond > 0)
                {
                    DataController.Instance.HealingPower += HPPerSecond;
                    if (OnGenerateHPPerSec != null)
                        OnGenerateHPPerSec(HPPerSecond);
                }
                // A real-time wait, so timeScale does not slow generation. The rate is
                // recalculated after each tick to pick up changed pet data.
                yield return new WaitForSecondsRealtime(1f);
                CalculateHPperSecond();
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
