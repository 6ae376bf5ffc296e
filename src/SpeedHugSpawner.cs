/*
 * Spawns pooled creatures at random intervals while IsPlaying is set, picking one of two spawn
 * points at random. Each spawn point sends creatures in a fixed direction. UpgradeLevel, called by
 * the player controller, shortens the delay range as the level rises.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedHugSpawner : MonoBehaviour
{
    public bool IsPlaying;
    public Transform[] SpawnPoint;
    public int Level = 1;
    public int MaxLevel = 10;
    public float MinSpawnDelay = 0.5f;
    public float MaxSpawnDelay = 3.0f;
    [HideInInspector]
    public float spawnDelay = 0f;

    float deltaTime = 0f;

    public void StartSpawn()
    {
        IsPlaying = true;
    }

    public void StopSpawn()
    {
        IsPlaying = false;
    }

    public void UpgradeLevel()
    {
        Level++;
        // The level stops at MaxLevel, and delays change only below it. With the defaults, eight
        // calls bring the range to 0.1 to 1.4 seconds, and later calls change nothing.
        if(MaxLevel <= Level)
        {
            Level = MaxLevel;
            return;
        }
        MinSpawnDelay -= 0.05f;
        MaxSpawnDelay -= 0.2f;
        if(MinSpawnDelay <= 0.05f)
        {
            MinSpawnDelay = 0.05f;
        }
        if(MaxSpawnDelay <= 0.1f)
        {
            MaxSpawnDelay = 0.1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsPlaying)
        {
            return;
        }

        // spawnDelay and deltaTime both start at 0, so the first Update spawns at once; deltaTime
        // grows only in frames with no spawn.
        if (deltaTime >= spawnDelay)
        {
            spawnDelay = Random.Range(MinSpawnDelay, MaxSpawnDelay);
            Transform toMovePoint;
            // The integer Random.Range excludes its upper bound, so each side is picked with equal
            // chance.
            bool IsLeft = Random.Range(0, 2) == 1;
            MovingHeartMon.MovingDirection dir = MovingHeartMon.MovingDirection.None;
            if (IsLeft)
            {
                dir = MovingHeartMon.MovingDirection.Right;
                toMovePoint = SpawnPoint[0];
            }
            else
            {
                dir = MovingHeartMon.MovingDirection.Left;
                toMovePoint = SpawnPoint[1];
            }
            
            // GetObjectByRandom returns null when every object of the chosen type is active, and
            // then no creature spawns this time.
            var monObject = MonsterPool.Instance.GetObjectByRandom();
            if (monObject != null)
                monObject.GetComponent<MovingHeartMon>().SetData(MovingHeartMon.State.Moving, dir, toMovePoint.position);
            deltaTime = 0f;
        }
        else
        {
            deltaTime += Time.deltaTime;
        }
    }
}
