/*
 * Runs a chest-and-gems minigame that a separate camera renders into a RenderTexture shown through
 * a RawImage. UpdateInfo resets the UI and chest, despawns leftover gems and starts
 * CollectLootCoroutine. That coroutine pays the fixed loot price and starts a 15-second timer. The
 * player then clicks the chest until it opens; if time remains, gems fly out and each click on one
 * adds GEM_VALUE. At the end the timer is stopped, uncollected gems are despawned, the collected
 * amount is paid and the continue button is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework.UI;
using Framework.Pooling;
using Framework.Utils;
using Framework.Tweening;

public class LootPanel : PanelBase
{
    /// <summary>
    /// Animation state for one spawned gem: where it starts and lands, its spin axis, and when its
    /// one-second flight starts and ends.
    /// </summary>
    struct LootData
    {
        public Vector3 startPos;
        public Vector3 endPos;
        public Quaternion startRotation;
        public Vector3 rotation;
        public float startTime;
        public float endTime;
        public PoolManaged loot;
    }

    #region Variables

    [SerializeField] GameObject lootScene;
    [SerializeField] Camera lootCamera;
    [SerializeField] Chest chest;
    [SerializeField] RawImage targetRawImage;
    [SerializeField] Slider timerSlider;
    [SerializeField] Button continueButton;
    [SerializeField] PoolManaged hitFXPrefab;
    [SerializeField] PoolManaged gemPrefab;
    [SerializeField] PoolManaged pickupFXPrefab;
    [SerializeField] Text lootPrice;
    [SerializeField] LayerMask gemsMask;
    RenderTexture renderTexture;
    /// <summary>
    /// Starts empty so DespawnRemainingLoot has nothing to iterate before the first spawn.
    /// </summary>
    LootData[] lootData = new LootData[0];
    UniqueRandomSequence xRandom;
    UniqueRandomSequence yRandom;
    /// <summary>
    /// Rises from 0 to 0.5 at the midpoint and back to 0 at 1; it gives each gem's flight its
    /// vertical arc.
    /// </summary>
    protected static AnimationCurve bounceCurve =
    new AnimationCurve(
        new Keyframe(0, 0, 2f, 2f),
        new Keyframe(0.5f, 0.5f),
        new Keyframe(1, 0, -2f, -2f)
        );
    float remainingTime;
    const int LOOT_COUNT = 0;
    const int GEM_VALUE = 10;

    #endregion

    #region Main events

    void Start()
    {
        // Sized to the screen once at Start with a 16-bit depth buffer; the loot camera draws into
        // it and the RawImage displays it.
        renderTexture = new RenderTexture(Screen.width, Screen.height, 16);
        lootCamera.targetTexture = renderTexture;
        targetRawImage.texture = renderTexture;
        PoolManager.CreatePoolForPrefab(hitFXPrefab).Clear();
        PoolManager.CreatePoolForPrefab(gemPrefab).Clear();
        PoolManager.CreatePoolForPrefab(pickupFXPrefab).Clear();
    }

    /// <summary>
    /// The texture is detached from the image and camera before it is destroyed so they keep no
    /// reference to it.
    /// </summary>
    private void OnDestroy()
    {
        if (targetRawImage != null)
        {
            targetRawImage.texture = null;
        }

        if (lootCamera != null)
        {
            lootCamera.targetTexture = null;
        }

        if (renderTexture != null)
        {
            Destroy(renderTexture);
        }
    }

    private void OnDisable()
    {
        lootScene.SetActive(false);
    }

    #endregion

    #region Update info

    public override void UpdateInfo()
    {
        lootScene.SetActive(true);
        timerSlider.value = 1;
        continueButton.gameObject.SetActive(false);
        lootPrice.gameObject.SetActive(false);
        chest.Reset();
        DespawnRemainingLoot();
        int count = 0;
        if (PadManager.Instance)
        {
            // Integer division drops the remainder, e.g. a bonus of 45 gives 4 gems.
            count = PadManager.Instance.bonus / GEM_VALUE;
        }
        StartCoroutine(CollectLootCoroutine(count));
    }

    #endregion

    #region Loot spawning and generation

    /// <summary>
    /// Spawns count gems from the pool and records each gem's flight. With count 4, maxRandom is 3,
    /// so each NextValue is divided by 3 and mapped into the viewport at 0.1–0.9 across and
    /// 0.15–0.75 up, as long as the ratio stays within 0–1.
    /// </summary>
    LootData[] GetLootSpawnData(int count)
    {
        LootData[] lootData = new LootData[count];
        int maxRandom = (count / 2) + 1;
        xRandom = new UniqueRandomSequence(maxRandom);
        yRandom = new UniqueRandomSequence(maxRandom);
        for (int i = 0; i < count; i++)
        {
            float randomX = ((float)xRandom.NextValue / maxRandom) * 0.8f + 0.1f;
            float randomY = ((float)yRandom.NextValue / maxRandom) * 0.6f + 0.15f;

            // Start points are jittered around the chest's spawn point, in its local space.
            lootData[i].startPos = chest.lootSpawnPoint.TransformPoint(new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), -0.25f, UnityEngine.Random.Range(-0.125f, 0.125f)));
            // The landing point lies 0.75 units in front of the loot camera, so gems end up on
            // screen.
            lootData[i].endPos = lootCamera.ViewportToWorldPoint(new Vector3(randomX, randomY, 0.75f));
            lootData[i].startRotation = Random.rotation;
            lootData[i].rotation = Random.onUnitSphere;
            // Launches are staggered by up to one second.
            lootData[i].startTime = Time.time + UnityEngine.Random.value * 1;
            lootData[i].endTime = lootData[i].startTime + 1;
            lootData[i].loot = PoolManager.SpawnAt(gemPrefab, lootData[i].startPos, lootData[i].startRotation, transform, gameObject);
        }

        return lootData;
    }

    void DespawnRemainingLoot()
    {
        for (int i = 0; i < lootData.Length; i++)
        {
            // Gems that are already inactive are skipped.
            if (lootData[i].loot.gameObject.activeSelf)
            {
                lootData[i].loot.Despawn();
            }
        }
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Drains the slider from 1 to 0 over the duration. The ticking sound starts halfway, e.g.
    /// after 7.5 s of 15. When time runs out, continue is enabled.
    /// </summary>
    IEnumerator TimerCoroutine(float timerDuration)
    {
        remainingTime = timerDuration;
        timerSlider.GetComponent<AudioSource>().PlayDelayed(timerDuration / 2);
        while (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;
            timerSlider.value = remainingTime / timerDuration;
            yield return null;
        }
        continueButton.gameObject.SetActive(true);
        timerSlider.GetComponent<AudioSource>().Stop();
    }

    /// <summary>
    /// Loops without end, placing each gem from its age: an eased lerp toward the landing point
    /// plus a bounce of up to 2 × 0.5 = 1 unit upward at age 0.5.
    /// </summary>
    IEnumerator SpawnLootCoroutine(LootData[] loot)
    {
        CachedAudioSource.Play();
        while (true)
        {
            for (int i = 0; i < loot.Length; i++)
            {
                float age = Time.time - loot[i].startTime;
                loot[i].loot.transform.position = Vector3.Lerp(loot[i].startPos, loot[i].endPos, TweenUtils.easeInCurve.Evaluate(age)) + Vector3.up * 2 * bounceCurve.Evaluate(age);
                loot[i].loot.transform.Rotate(loot[i].rotation, Time.deltaTime * 50);
            }
            yield return null;
        }
    }

    IEnumerator CollectLootCoroutine(int count)
    {
        // The fixed loot price is paid before the chest phase, whether or not the chest opens.
        int bonusCoins = PadManager.Instance ? PadManager.Instance.lootPrice : 0;
        MonoSingleton<RequestsManager>.Instance.AddCoins(bonusCoins, "Game Prize");
        MonoSingleton<ShopManager>.Instance.ModifyCurrency(bonusCoins);
        var timerCoroutine = TimerCoroutine(15);
        StartCoroutine(timerCoroutine);
        // Chest phase: runs until the timer expires or the chest reports it is open.
        while (remainingTime > 0 && chest.IsOpened() == false)
        {
            // We check for chest hits, checking for its collider is the only thing we need
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = lootCamera.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(ray, out RaycastHit hit))
                {

                    // A chest hit is recognised by the collider's name.
                    if (hit.collider.name == "Chest")
                    {
                        chest.GetHit(ray, hit.point);
                        PoolManager.SpawnAt(hitFXPrefab, hit.point, Quaternion.identity, null, gameObject);
                    }
                }
            }
            yield return null;
        }

        // A short pause before the gems appear.
        yield return new WaitForSeconds(0.125f);
        float remainingLoot = count;
        int loot = 0;
        // If time ran out before the chest opened, no gems spawn and only the loot price is paid.
        if (remainingTime > 0)
        {
            lootData = GetLootSpawnData(count);
            StartCoroutine(SpawnLootCoroutine(lootData));
            lootPrice.gameObject.SetActive(true);
            lootPrice.text = loot.ToString();
            while (remainingTime > 0 && remainingLoot > 0)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = lootCamera.ScreenPointToRay(Input.mousePosition);

                    // Gem clicks use a 100-unit ray limited to gemsMask and only count colliders
                    // tagged Collectible.
                    if (Physics.Raycast(ray, out RaycastHit hit, 100f, gemsMask.value))
                    {
                        if (hit.collider.CompareTag("Collectible"))
                        {
                            hit.collider.GetComponent<Gem>().GetPickedUp();
                            PoolManager.SpawnAt(pickupFXPrefab, hit.point, Quaternion.identity, null, gameObject);
                            remainingLoot--;
                            loot += GEM_VALUE;
                            lootPrice.text = loot.ToString();
                        }
                    }
                }
                yield return null;
            }
        }
        // Collecting every gem ends the loop early, so the timer is stopped here rather than left
        // to expire.
        StopCoroutine(timerCoroutine);
        DespawnRemainingLoot();
        timerSlider.GetComponent<AudioSource>().Stop();
        // Pays GEM_VALUE per collected gem, e.g. 3 gems give 30.
        MonoSingleton<RequestsManager>.Instance.AddCoins(loot, "Game Bonus");
        MonoSingleton<ShopManager>.Instance.ModifyCurrency(loot);
        continueButton.gameObject.SetActive(true);
    }
    #endregion
}
