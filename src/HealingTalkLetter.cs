/*
 * Shows a sealed letter carrying one consultation text and opens it on tap. The pending text ID is
 * kept in PlayerPrefs under HealingLetterIDName, with -1 meaning none. Create saves it, opening
 * clears it, and Start uses it to restore an unopened letter at LetterPosition after a restart.
 * When opened, the letter shows its text in a GameUI balloon and hides itself two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HealingTalkLetter : MonoBehaviour
{
    public ParticleSystem CreateEffect;

    public Transform LetterPosition;
    
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer SealingSR;
    public
    Sprite[] SealingSprites;
    
    Animator anim;
    public LetterType type;
    EmotionTextData textData;
    int TextID;
    bool Opened = false;

    public static string HealingLetterIDName = "HealingLetterID";

    void Awake()
    {
        anim = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        
        TextID = PlayerPrefs.GetInt(HealingLetterIDName, -1);
    }

    // Start is called before the first frame update
    void Start()
    {
        if (TextID > -1)
        {
            textData = EmotionTextDataManager.Instance.GetTextData(TextID);

            // The seal sprite comes from the stored entry's type, cast to LetterType.
            Sealing((LetterType)textData.Type);

            transform.position = LetterPosition.position;
            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }

    public void Sealing(LetterType type)
    {
        Opened = false;
        // The enum value indexes SealingSprites, so the array order must match LetterType.
        SealingSR.sprite = SealingSprites[(int)type];
    }

    public void Create(Vector3 worldPosition, int _id, LetterType type)
    {
        // Only one letter at a time: a call while this one is visible is ignored.
        if (gameObject.activeSelf) return;

        gameObject.SetActive(true);

        anim.SetTrigger("Idle");
        TextID = _id;

        transform.position = worldPosition;

        Sealing(type);

        CreateEffect.Play();

        spriteRenderer.color = Color.white;
        textData = EmotionTextDataManager.Instance.GetTextData(TextID);
        
        PlayerPrefs.SetInt(HealingLetterIDName, _id);

        // The letter appears at worldPosition, then after one second drifts to LetterPosition over
        // five seconds.
        Invoke("MoveToPrimeHeart", 1f);
    }

    void MoveToPrimeHeart()
    {
        iTween.MoveTo(gameObject, LetterPosition.position, 5f);
    }

    private void OnMouseUpAsButton()
    {
        // An opened letter only waits to be disabled.
        if (Opened)
            return;
        // A touch that begins over a UI element is ignored, so taps meant for overlapping UI do
        // not open the letter.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    Debug.Log("Touched the UI");
                    return;
                }
            }
        }

        anim.SetTrigger("Open");
        Opened = true;

        // Halts only this letter's move; other objects' tweens run on.
        iTween.Stop(gameObject);

        GameUI.Instance.ShowTextBallon(textData.GetText(), textData.Type);
        // Cleared on open so a restart does not bring the letter back.
        PlayerPrefs.SetInt(HealingLetterIDName, -1);

        Invoke("DisableObject", 2f);
        AudioManager.Instance.PlaySFX(SFX.HealingTalkLetter);

        

    }


    void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
