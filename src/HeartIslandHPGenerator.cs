/*
 * Runs the production timer for one heart island and holds the healing power it has made.
 * ConstructIsland sets the cycle length and restores the remaining time and stored amount from
 * PlayerPrefs, keyed by IslandID. Update counts down only after StartProduction has been called.
 * When the time runs out, the amount is computed once, saved and announced through OnHPGenerated.
 * It stays ready until GatheringHP adds it to DataController.HealingPower and restarts the cycle.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System;

public class HeartIslandHPGenerator : MonoBehaviour
{
    public static string RemainGenerateTimeName = "RemainGenerateTime_";
    public static string GeneratedHPName = "GeneratedHPAmount_";

    public HeartIslandData data;

    bool UnitInited;
    bool CanStartGenerate;
    bool hpGenenrated;
    private float HPGenerateTime = 30;
    private float RemainGenerateTime = 30;

    private double UnlockLevelHP;
    public double GeneratedHPAmount;

    private float SkipDelta;
    private float saveTime;

    public bool HPGenerated { get { return hpGenenrated; } }

    public event Action<double> OnHPGenerated;
    public event Action<float, float> OnGenerating;

    public void ConstructIsland(HeartIslandData _data)
    {
        data = _data;
        // Cycle length grows with the island level; level 2 gives 60 seconds.
        HPGenerateTime = data.Level * 30;


        // The full cycle is the fallback when nothing has been saved for this island.
        RemainGenerateTime = PlayerPrefs.GetFloat(RemainGenerateTimeName + data.IslandID, HPGenerateTime);
        double.TryParse(PlayerPrefs.GetString(GeneratedHPName + data.IslandID, "0"), out GeneratedHPAmount);

        UnlockLevelHP = DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HugPowerLevel, data.unlockLevel + DataController.Instance.GetUpgradeLevel(UpgradeItemNames.HeartIslandLevel, data.Level) - 1);
        UnitInited = true;
        UpdateData();
    }


    public void UpdateData()
    {
        if (!UnitInited)
            return;
    }

    void OnHPGenerate()
    {
        hpGenenrated = true;
        // The amount is the upgrade power times the cycle length; for example, 5 over a 60-second
        // cycle gives 300.
        GeneratedHPAmount = GetEstimateProduction();
        PlayerPrefs.SetString(GeneratedHPName + data.IslandID, GeneratedHPAmount.ToString());

        if (OnHPGenerated != null)
        {
            OnHPGenerated(GeneratedHPAmount);
        }
    }

    public double GetEstimateProduction()
    {
        return DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.HeartIslandLevel, 0, data.unlockLevel, data.IslandID) * HPGenerateTime;
    }

    public double GetEstimateProductionNextLevel()
    {
        return DataController.Instance.GetNextIncreaseAmount(UpgradeItemNames.HeartIslandLevel, data.IslandID, data.unlockLevel) * HPGenerateTime;
    }

    public double GetCurrentState()
    {
        return GeneratedHPAmount;
    }

    public void StartProduction()
    {
        CanStartGenerate = true;
    }

    public void StopProduction()
    {
        CanStartGenerate = false;
    }

    public bool GatheringHP()
    {
        if (HPGenerated)
        {
            print("치유력 획득 : " + GeneratedHPAmount);
            DataController.Instance.HealingPower += GeneratedHPAmount;
            hpGenenrated = false;
            GeneratedHPAmount = 0;
            PlayerPrefs.SetString(GeneratedHPName + data.IslandID, GeneratedHPAmount.ToString());
            // The timer restarts from the full cycle and is saved at once, so a restart right
            // after gathering does not resume an old countdown.
            RemainGenerateTime = HPGenerateTime;
            PlayerPrefs.SetFloat(RemainGenerateTimeName + data.IslandID, RemainGenerateTime);
            return true;
        }
        return false;
    }

    void Update()
    {
        if (!UnitInited || !CanStartGenerate)
            return;

        if (RemainGenerateTime <= 0)
        {
            // The ready flag stops the amount from being computed again on later frames while it
            // waits to be gathered.
            if (!hpGenenrated)
            {
                OnHPGenerate();
                SkipDelta = 0;
            }
        }
        else
        {
            RemainGenerateTime -= Time.deltaTime;
            SkipDelta += Time.deltaTime;
            saveTime += Time.deltaTime;
            // Progress events are throttled to at most one per 0.1 seconds of counting.
            if (OnGenerating != null)
                if (SkipDelta > 0.1f)
                {
                    OnGenerating(RemainGenerateTime, HPGenerateTime);
                    SkipDelta = 0;
                }
            // The time left is saved about once a second, whether or not an island listens.
            if (saveTime >= 1)
            {
                PlayerPrefs.SetFloat(RemainGenerateTimeName + data.IslandID, RemainGenerateTime);
                saveTime = 0;
            }
        }
    }
}
