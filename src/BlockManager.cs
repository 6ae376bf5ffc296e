/*
 * Maintains a queue of block descriptions and mirrors its front onto the Blocks array. Start fills
 * it with 50 runs, Next drops the head, tops the queue up and redraws, and UpgradeLevel shifts the
 * run-length weights as levels rise. Each run is a group of blocks facing one side, and successive
 * runs alternate sides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// One queued block: its monster type, the side it faces, and whether it can be hugged from either
/// side.
/// </summary>
[System.Serializable]
public class HeartMonBlockData
{
    public HeartMonsterType type;
    public bool SeeingLeft;
    public bool IsSpecial;
}

public class BlockManager : MonoBehaviour
{
    public int MaxLevel = 10;
    public HeartMonBlock[] Blocks;
    
    public float[] ContinuousBlockChances;
    private float[] initBlockChances;
    private bool currentDirLeft;
    private bool IsInit;
    Queue<HeartMonBlockData> BlockDataQ = new Queue<HeartMonBlockData>();
    private int currentLevel = 1;
    private int specialBlockCount = 0;

    private void Awake()
    {
        initBlockChances = ContinuousBlockChances;
    }

    // Use this for initialization
    void Start()
    {
        InitializeBlock();
    }

    void InitializeBlock()
    {
        currentLevel = 1;
        ContinuousBlockChances = initBlockChances;

        currentDirLeft = Random.Range(0, 2) == 1;

        GenerateBlock(50);
        UpdateToBlocks();
    }

    /// <summary>
    /// Blocks[i] shows the i-th queued entry, front first, so the queue must hold at least
    /// Blocks.Length entries.
    /// </summary>
    public void UpdateToBlocks()
    {
        for (int i = 0; i < Blocks.Length; i++)
        {
            Blocks[i].ApplyData(BlockDataQ.ToArray()[i]);
        }
    }

    public void AddBlock(HeartMonBlockData block)
    {
        BlockDataQ.Enqueue(block);
    }

    public HeartMonBlockData Peek()
    {
        return BlockDataQ.Peek();
    }

    public HeartMonBlockData Dequeue()
    {
        return BlockDataQ.Dequeue();
    }
    public void Next()
    {
        // Queue에서 하나 뽑아 담는다.
        BlockDataQ.Dequeue();

        // 블록이 부족하면 생성한다.
        AutoGenerate();

        // 블럭을 업데이트해준다.
        UpdateToBlocks();

    }

    public void AutoGenerate()
    {
        // Below 50 entries another 20 runs are appended, keeping a backlog ahead of the displayed
        // blocks.
        if (BlockDataQ.Count < 50)
        {
            GenerateBlock(20);
        }
    }

    public void GenerateBlock(int patternCount)
    {
        for (int i = 0; i < patternCount; i++)
        {
            // The value Choose returns over ContinuousBlockChances is this run's length, and all
            // blocks in the run share currentDirLeft until it flips after the run.
            int count = GameUtility.RandomChance.Choose(ContinuousBlockChances, 0);
            
            for (int j = 0; j < count; j++)
            {
                HeartMonBlockData data = new HeartMonBlockData();
                data.SeeingLeft = currentDirLeft;
                if(specialBlockCount > 0)
                {
                    data.IsSpecial = true;
                    specialBlockCount--;
                }
                data.type = (HeartMonsterType) Random.Range(0, (int)HeartMonsterType.Max);
                AddBlock(data);
            }

            currentDirLeft = !currentDirLeft;

        }
    }

    public void UpgradeLevel()
    {
        currentLevel++;

        // Weights shift only while the new level is below MaxLevel: with MaxLevel 10, levels 2
        // through 9 each shift them once, eight times in all, and later calls just hold the level
        // at 10. The shift needs at least seven weights.
        if(currentLevel >= MaxLevel)
        {
            currentLevel = MaxLevel;
            return;
        }

        ContinuousBlockChances[0]++;
        ContinuousBlockChances[1] += 0.5f;
        ContinuousBlockChances[2] += 0.3f;
        ContinuousBlockChances[3] += 0.2f;
        ContinuousBlockChances[4] -= 0.5f;
        ContinuousBlockChances[5] -= 0.6f;
        ContinuousBlockChances[6]--;
    }

    public void SetAllBlockToSpecial(int count)
    {
        // Marks entries from the front, including the one shown first, until count runs out; a
        // count larger than the queue marks them all.
        foreach(HeartMonBlockData blockData in BlockDataQ)
        {
            if (count > 0)
            {
                blockData.IsSpecial = true;
                count -= 1;
            }
            else
                break;
        }

        UpdateToBlocks();
    }
}
