/*
 * Represents one mergeable heart. DragableObject reports a drop onto another heart to OnCombine
 * and a click to OnObjectClick. Merging two hearts of the same level raises this one by one level,
 * or by two or three when the jump-evolution upgrades are owned. The merge then updates the
 * per-level counts in DataController.CreatedHeartList and pools the other heart, with jump
 * progress kept in PlayerPrefs between merges. AddForce and StopMoving give a one-second physics
 * nudge.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class HeartObject : MonoBehaviour
{
    public static int MaxHeartLevel = 30;
 

    public static string HeartObjectNameStarts = "heart_";

    public static string EvolutionJumpThreeCountName = "EvolutionJumpThreeCount";
    public static string EvolutionJumpThreeChanceName = "EvolutionJumpThreeChance";
    public static string EvolutionJumpTwoCountName = "EvolutionJumpTwoCount";
    public static string EvolutionJumpTwoChanceName = "EvolutionJumpTwoChance";

    public int HeartLevel;

    Transform _transform;

    SpriteRenderer spriteRenderer;
    Rigidbody2D _rigidbody;

    DragableObject dragHandler;

    public System.Action<Vector3, int> OnUpgradeHeart;

    /// <summary>
    /// Counters of merges left before a guaranteed jump, and flags for whether the random jump is
    /// still unused in this cycle. Both are reloaded from PlayerPrefs on each merge.
    /// </summary>
    int EvolutionJumpCount_3, EvolutionJumpCount_2;
    bool Ev3Chance, Ev2Chance;

    // Use this for initialization
    void Awake()
    {
        _transform = transform;
        _rigidbody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        dragHandler = GetComponent<DragableObject>();
        // Assigned with = so it replaces any earlier fold handler, while the click handler is
        // added with +=.
        dragHandler.OnObjectFolded = OnCombine;
        dragHandler.OnObjectClick += OnObjectClick;
    }

    void OnEnable()
    {
        // A pooled heart may come back with a different HeartLevel, so the sprite is looked up
        // again. Level 7 maps to heart_07.
        spriteRenderer.sprite = SpriteData.Instance.GetSprite( HeartObjectNameStarts + HeartLevel.ToString("D2"));
    }

    public void UpdateSprite()
    {
        spriteRenderer.sprite = SpriteData.Instance.GetSprite(HeartObjectNameStarts + HeartLevel.ToString("D2"));
    }

    public void OnCombine(GameObject targetHeart)
    {
        // Only equal levels merge. If the upgrade is refused, the target heart stays in play.
        if (targetHeart.GetComponent<HeartObject>().HeartLevel == HeartLevel && UpgradeHeart())
        {
            ObjectPool.current.PoolObject(targetHeart);
        }
    }

    private void OnObjectClick()
    {
        // Stops any drift left over from AddForce when the heart is clicked.
        _rigidbody.velocity = Vector2.zero;
    }

    bool UpgradeHeart()
    {
        // A merge at level 29 shows a toast and returns false, so OnCombine keeps the other heart.
        if (HeartLevel + 1 == MaxHeartLevel) // 30 == 마지막 하트.
        {
            GameUI.Instance.ShowToast((TextDataManager.Instance.GetText("UI_TEXT_LAST_HEART")), 3f);
            return false;
        }
           
        // A missing key counts as 1, so a new player starts with the random jump available.
        Ev3Chance = (PlayerPrefs.GetInt(EvolutionJumpThreeChanceName, 1)) == 1 ? true : false;

        Ev2Chance = (PlayerPrefs.GetInt(EvolutionJumpTwoChanceName, 1)) == 1 ? true : false;

        int evolutionCount = 1;
        bool jumpedThreeLevels = false;

        if (DataController.Instance.GetUpgradeLevel(UpgradeItemNames.Heart_JumpEvolution_3) > 0)
        {
            // The upgrade's power serves both as the percent chance per merge and as the cycle
            // length in merges.
            int evoChance = (int)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_JumpEvolution_3, 0, 0, -1);

            float fevoChance = evoChance / 100f;
            
            EvolutionJumpCount_3 = PlayerPrefs.GetInt(EvolutionJumpThreeCountName, evoChance);

            // Every merge with the counter above zero rolls while the chance is unused, then
            // decrements the counter. At zero, a used chance is restored with a fresh counter, and
            // an unused one becomes a certain jump. Example with power 10: ten merges at 10% each,
            // then the eleventh jumps if none did. If the level checks fail, the counter stays at
            // zero and the certain jump waits for a later merge.
            if (EvolutionJumpCount_3 <= 0)
            {
                if (!Ev3Chance)
                {
                    EvolutionJumpCount_3 = evoChance;
                    Ev3Chance = true; // 기회 복구.
                }
                else
                {
                    // The jump must stay within MaxHeartLevel, and CreatedHeartList must already
                    // hold index HeartLevel + 3, so a jump only reaches a level that has been made
                    // before.
                    if ((HeartLevel + 3 <= MaxHeartLevel) && DataController.Instance.CreatedHeartList.Count - 1 > HeartLevel + 2)
                    {
                        evolutionCount = 3;
                        jumpedThreeLevels = true;
                        Ev3Chance = true;
                        EvolutionJumpCount_3 = evoChance;
                    }
                }
             

            }
            else
            {
                if (Ev3Chance && (HeartLevel + 3 <= MaxHeartLevel) && DataController.Instance.CreatedHeartList.Count - 1 > HeartLevel + 2) // 기회 남아있음.
                {
                    if (Random.Range(0f, 1f) <= fevoChance)
                    {
                        evolutionCount = 3;
                        jumpedThreeLevels = true;
                        Ev3Chance = false;
                     
                    }
                }

                EvolutionJumpCount_3--;
               
            }

            PlayerPrefs.SetInt(EvolutionJumpThreeCountName, EvolutionJumpCount_3);
            PlayerPrefs.SetInt(EvolutionJumpThreeChanceName, Ev3Chance ? 1 : 0);

        }

        // Tried only when no three-level jump happened. It follows the same cycle with its own
        // keys and index HeartLevel + 2.
        if (!jumpedThreeLevels && DataController.Instance.GetUpgradeLevel(UpgradeItemNames.Heart_JumpEvolution_2) > 0)
        {
            // jump
            int evoChance = (int)DataController.Instance.GetUpgradeItemPower(UpgradeItemNames.Heart_JumpEvolution_2, 0, 0, -1);

            float fevoChance = evoChance / 100f;

            EvolutionJumpCount_2 = PlayerPrefs.GetInt(EvolutionJumpTwoCountName, evoChance);

            if (EvolutionJumpCount_2 <= 0)
            {
                if (!Ev2Chance)
                {
                    EvolutionJumpCount_2 = evoChance;
                    Ev2Chance = true; // 기회 복구.
                }
                else
                {
                    if ((HeartLevel + 2 <= MaxHeartLevel) && DataController.Instance.CreatedHeartList.Count - 1 > HeartLevel + 1)
                    {
                        // jumpedThreeLevels is not set in this block; it only controls skipping the
                        // two-level check.
                        evolutionCount = 2;
                        Ev2Chance = true;
                        EvolutionJumpCount_2 = evoChance;
                    }
                }
            }
            else
            {
                if (Ev2Chance && (HeartLevel + 2 <= MaxHeartLevel) && DataController.Instance.CreatedHeartList.Count - 1 > HeartLevel + 1) // 기회 남아있음.
                {
                    if (UnityEngine.Random.Range(0f, 1f) <= fevoChance) // 기회가 있고, 성공시
                    {
                        evolutionCount = 2;
                        Ev2Chance = false;
                    }
                }

                
                EvolutionJumpCount_2--;
            }

            PlayerPrefs.SetInt(EvolutionJumpTwoCountName, EvolutionJumpCount_2);
            PlayerPrefs.SetInt(EvolutionJumpTwoChanceName, Ev2Chance ? 1 : 0);
        }

        // The merge consumes two hearts of the current level.
        DataController.Instance.CreatedHeartList[HeartLevel] -= 2;
       

        HeartLevel += (evolutionCount);
        spriteRenderer.sprite = SpriteData.Instance.GetSprite(HeartObjectNameStarts + HeartLevel.ToString("D2"));

        // Jumps require their target index to exist, so only a one-step merge can land here. A new
        // level appends a count of 1 and shows the popup.
        if (DataController.Instance.CreatedHeartList.Count <= HeartLevel)
        {
            DataController.Instance.CreatedHeartList.Add(1);
            GameUI.Instance.ShowNewHeartPopup(HeartLevel);
        }            
        else
        {
            DataController.Instance.CreatedHeartList[HeartLevel]++;
        }

        // Listeners get the position and the step size (1, 2 or 3). The quest counts one per merge
        // whatever the step.
        if (OnUpgradeHeart != null)
            OnUpgradeHeart(_transform.position, evolutionCount);

        // quest progress
        QuestManager.Instance.AddQuestProgress(QuestItems.HeartEvolutionCount);
        return true;
    }

    public void AddForce()
    {
        // The random components only set the direction. After normalizing, the push strength is 75
        // to 100.
        Vector2 dir = new Vector2(Random.Range(-150f, 150f), Random.Range(-150f, 150f));
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.AddForce(dir.normalized * Random.Range(75f, 100f));
        // A second later StopMoving zeroes velocity and returns the body to Kinematic so the heart
        // stays where it landed.
        Invoke("StopMoving", 1f);
    }

    void StopMoving()
    {
        _rigidbody.velocity = Vector2.zero;
      _rigidbody.bodyType = RigidbodyType2D.Kinematic;

    }

}
