/*
 * Shows one heart island in the world and lets the player collect the healing power made by its
 * HeartIslandHPGenerator. InitializeIsland must run before the island's Start: it sets the
 * sprites, stores the generator and subscribes to its events, which OnDestroy removes. When
 * generation finishes, a particle plays and the complete icon appears. A tap that is not over UI
 * then collects the amount through OnGetHP.
 */
using UnityEngine;

public class HeartIsland : MonoBehaviour
{
    public static string OverlayName = "ResizedHeartIslandOverlay_";

    public HeartIslandHPGenerator ConnectedGenerator;

    public ParticleSystem OnHPGeneratedParticle;
    public ParticleSystem OnHPGettingParticle;

    public GameObject OnGetHPTextPrefab;

    public SpriteRenderer Overlay;

    private SpriteRenderer spriteRenderer;
    public SpriteRenderer CompleteIcon;

    void Awake()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    void Start()
    {
        if (ConnectedGenerator.HPGenerated)
        {
            OnHPGeneratedParticle.Play();
            CompleteIcon.gameObject.SetActive(true);
        }
        else
        {
            CompleteIcon.gameObject.SetActive(false);
        }
    }

    public void InitializeIsland(HeartIslandHPGenerator generator)
    {
        spriteRenderer.sprite = SpriteData.Instance.GetSprite(generator.data.SpriteName);
        Overlay.sprite = SpriteData.Instance.GetSprite(OverlayName + generator.data.IslandID);

        ConnectedGenerator = generator;
        generator.OnHPGenerated += OnHPGenerate;
        generator.OnGenerating += OnGenerating;

        // Overlay alpha grows with depth: z = 2 gives (20 + 10) / 100 = 0.3, and z = 0 gives 0.1.
        Overlay.color = new Color(1, 1, 1, (this.transform.position.z * 10 + 10) / 100);
    }

    void OnDestroy()
    {
        ConnectedGenerator.OnHPGenerated -= this.OnHPGenerate;
        ConnectedGenerator.OnGenerating -= this.OnGenerating;
        print("Island Destroyed");
    }

    void OnGenerating(float remainTime, float totalTime)
    {
    }

    void OnHPGenerate(double generatedHP)
    {
        OnHPGeneratedParticle.Play();
        CompleteIcon.gameObject.SetActive(true);
    }

    public void OnGetHP()
    {
        if (Camera.main != null)
        {
            RaisingText rt = ObjectPool.current.GetObject(OnGetHPTextPrefab).GetComponent<RaisingText>();
            rt.transform.SetParent(GameUI.Instance.LobbyBottomBar.transform, false);

            Vector3 pos = Camera.main.WorldToScreenPoint(this.transform.position + Vector3.up * 1.0f);
            rt.color = new Color32(255, 193, 132, 255);
            // The floating text reads GeneratedHPAmount before GatheringHP below resets it to
            // zero, so this order must stay.
            rt.Play("+" + BigNumber.NumberFormat(ConnectedGenerator.GeneratedHPAmount), 20, pos, Direction.Top, 20.0f, OnTextEnd);
        }

        if (ConnectedGenerator.GatheringHP())
        {
            OnHPGeneratedParticle.Stop();
        }
        CompleteIcon.gameObject.SetActive(false);
        OnHPGettingParticle.Play();
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SFX.HeartIslandTouch);
        }
    }

    /// <summary>
    /// Each text object goes back to the pool when its animation ends.
    /// </summary>
    void OnTextEnd(GameObject obj)
    {
        ObjectPool.current.PoolObject(obj);
    }

    public void OnMouseUpAsButton()
    {
        int pointerId = 0;
        // Taps that land on a UI element are left to the UI, so they do not also collect.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(pointerId))
        {
            return;
        }
        if (ConnectedGenerator.HPGenerated)
        {
            OnGetHP();
        }
    }
}
