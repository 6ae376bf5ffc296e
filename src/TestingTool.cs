/*
 * Debug helpers that edit DataController values directly. They can add, set, multiply or reset
 * HealingPower and Gem, and run a repeating stress test that adds StressValue at a given rate.
 * They can also create one heart of the next grade.
 */
using UnityEngine;

public class TestingTool : MonoBehaviour {

    public HeartCreator heartCreator;
    public string StressValue = "0";


	// Use this for initialization
	void Start () {
		
	}

    public void AddHealingPower(string amount) {
        // double.Parse throws FormatException on text that is not a number.
        DataController.Instance.HealingPower += double.Parse(amount);
    }
    public void SetHealingPower(string amount) {
        DataController.Instance.HealingPower = double.Parse(amount);
    }

    public void StartCalculateStressTest(int repeatTimesPerSec) {
        // The interval is one second divided by the rate, so 20 calls Calculate every 0.05
        // seconds.
        InvokeRepeating("Calculate", 0f, 1f / repeatTimesPerSec);
    }

    void Calculate() {
        AddHealingPower(StressValue);
    }

    public void StopCalculateStressTest() {
        // With no arguments, CancelInvoke stops every pending Invoke on this behaviour, not only
        // Calculate.
        CancelInvoke();
    }

    public void MultiplyHP(int amount) {
        DataController.Instance.HealingPower *= amount;
    }
    public void AddGem(int amount) {
        DataController.Instance.Gem += amount;
    }

    public void InitHP() {
        DataController.Instance.HealingPower = 0d;
    }
    public void InitGem() {
        DataController.Instance.Gem = 0;
    }
    public void CreateNextGradeHeart() {
        // The list holds at most MaxHeartLevel grades. The new entry starts at 0 and is then
        // incremented to 1, so the new grade begins with one heart at index Count - 1.
        if(DataController.Instance.CreatedHeartList.Count < HeartObject.MaxHeartLevel) {
            DataController.Instance.CreatedHeartList.Add(0);
            DataController.Instance.CreatedHeartList[DataController.Instance.CreatedHeartList.Count - 1]++;
            heartCreator.CreateHeart(DataController.Instance.CreatedHeartList.Count - 1, false);
            DataController.Instance.SaveHeartList();
        }
    }
}
