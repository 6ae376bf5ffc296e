/*
 * Spawns a HeartPet for each unlocked pet at Start and shows each pet's playground object only
 * when that pet is unlocked. Pets are looked up by IDs 1 to dataCount and paired with
 * PlaygroundByHeartPet by index, so ID n uses slot n - 1. The array therefore needs at least
 * dataCount slots. AddHeartPet places a pet at a random point in the spawn area and asks
 * HPGenerator to recalculate.
 */
using UnityEngine;

public class HeartPetManager : MonoBehaviour
{
    public HeartPet HeartPetPrefab;
    public BoxCollider2D HeartPetSpawnArea;

    public GameObject[] PlaygroundByHeartPet;
    // Use this for initialization
    void Start()
    {
        for(int i = 0; i < HeartPetDataManager.Instance.dataCount;i++)
        {
            HeartPetData data = HeartPetDataManager.Instance.GetData(i+1);
            // Every playground is hidden first, so only pets with unlockLevel above 0 end up with
            // one shown. A null slot is skipped.
            if (PlaygroundByHeartPet[i] != null)
            {
                PlaygroundByHeartPet[i].SetActive(false);
            }
         
            if (data.unlockLevel > 0)
            {
                AddHeartPet(data.PetID);
                if (PlaygroundByHeartPet[i] != null)
                {
                    PlaygroundByHeartPet[i].SetActive(true);
                }
            }

        }
    }



    public float GetBoundary(Direction direction)
    {
        float result = 0f;

        switch (direction)
        {
            case Direction.Top:
                // Edges come from the collider's offset plus or minus half its size, without the
                // object's transform. Example: offset y 0 and size y 10 give a top of 5 and a
                // bottom of -5. Any other direction returns -1.
                result = HeartPetSpawnArea.offset.y + HeartPetSpawnArea.size.y * 0.5f;
                break;
            case Direction.Bottom:
                result = HeartPetSpawnArea.offset.y - HeartPetSpawnArea.size.y * 0.5f;
                break;
            case Direction.Left:
                result = HeartPetSpawnArea.offset.x - HeartPetSpawnArea.size.x * 0.5f;
                break;
            case Direction.Right:
                result = HeartPetSpawnArea.offset.x + HeartPetSpawnArea.size.x * 0.5f;
                break;
            default:
                result = -1f;
                break;
        }
        return result;
    }

    /// <summary>
    /// Same hide-then-show pass as Start, without spawning pets.
    /// </summary>
    public void UpdatePlayGround()
    {
        for (int i = 0; i < HeartPetDataManager.Instance.dataCount; i++)
        {
            HeartPetData data = HeartPetDataManager.Instance.GetData(i + 1);
            if (PlaygroundByHeartPet[i] != null)
            {
                PlaygroundByHeartPet[i].SetActive(false);
            }

            if (data.unlockLevel > 0)
            {
                if (PlaygroundByHeartPet[i] != null)
                {
                    PlaygroundByHeartPet[i].SetActive(true);
                }
            }

        }
    }

    public void AddHeartPet(int _id)
    {
        float topOffset = GetBoundary(Direction.Top);
        float bottomOffset = GetBoundary(Direction.Bottom);
        float sideLeftOffset = GetBoundary(Direction.Left);
        float sideRightOffset = GetBoundary(Direction.Right);

        // X stays 3 units inside each side edge, while Y spans the full height.
        float randomX = Random.Range(sideLeftOffset + 3f, sideRightOffset - 3f);
        float randomY = Random.Range(bottomOffset, topOffset);

        HeartPet newPet = Instantiate<HeartPet>(HeartPetPrefab);
        // Parented without keeping its world position, then placed by world position on the next
        // line.
        newPet.transform.SetParent(transform, false);
        newPet.transform.position = new Vector2(randomX, randomY);
        // Controllers are numbered from 0, so pet ID 1 loads PetAni/Pet0.
        newPet.GetComponent<Animator>().runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("PetAni/Pet" + (_id-1));

        HPGenerator.Instance.CalculateHPperSecond();
    }
}
