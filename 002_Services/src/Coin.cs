using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : CollectableItem
{
    public int coinValue;                  // Value of the coin and how much money the player gets

    public string activatedLayer;          // Activated layer when player collides with coin
    public LayerMask collisionMask;

    Camera uiCam;                          // We need to access UI Camera and Collectable camera and Coincollector
    Camera collectableCam;                 
    RectTransform coinCollector;           // rt, to get the position of the coinCollector object
    Vector2 coinsCollectedPosition;        // Converted position for CoinCollector - to pixel and flip for the collectableCam

    Vector3 flyPosition;                          // Vector 3, used for calcluating fly animation
    Vector3 velocity;                      //                  -||-
    bool hasReachedTarget;                 //                  -||-
    public float fadeDuration;             // Coin fly animation duration after it reaches the target
    public float flyDuration;              // Coin fly animation duration for flying time
    float flyAccum;                        // Fly time up until full on the way to the coinCollector
    public float distanceThreshold;        // if the coin gets within this distance to the target it will start fading

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        uiCam = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        collectableCam = GameObject.FindGameObjectWithTag("Collectable Camera").GetComponent<Camera>();
        coinCollector = GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<RectTransform>();

        Vector2 rtPosition = coinCollector.position;
        coinsCollectedPosition = RectTransformUtility.WorldToScreenPoint(uiCam, rtPosition); // Based on the ui Cam get the screen pos 
        // Computed once here, so later moves of the collector or screen size changes are not
        // picked up.
        coinsCollectedPosition.y = collectableCam.pixelHeight - coinsCollectedPosition.y; // Flip them back toward the collider 
        coinsCollectedPosition.x = collectableCam.pixelWidth - coinsCollectedPosition.x;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Player collision with the coin
        if (!isCollected && (collisionMask == (collisionMask | (1 << collider.gameObject.layer))))
        {
            // Collection is skipped, not deferred: a player already overlapping when play resumes
            // must enter again.
            if (GameplayStateController.Instance.gameState != GameplayStateController.GameState.PLAYING)
            {
                return;
            }
            isCollected = true;
            gameObject.layer = LayerMask.NameToLayer(activatedLayer);
            AudioController.instance.PlayCoinSound();
        }
    }

    private void FixedUpdate()
    {
        Update();

        if (isCollected)
        {
            Vector3 targetPosition = collectableCam.ScreenToWorldPoint(new Vector3(coinsCollectedPosition.x, coinsCollectedPosition.y, collectableCam.transform.position.z));
            targetPosition.z = 0;

            // Inside FixedUpdate, deltaTime is the fixed step. Lerping from the current position
            // with a growing t speeds up, and once flyAccum reaches flyDuration the coin snaps
            // onto the target.
            flyAccum += Time.deltaTime;
            flyPosition = Vector3.Lerp(transform.position, targetPosition, Mathf.Clamp01(flyAccum / flyDuration));
            flyPosition.z = 0;
            transform.position = flyPosition;

            // The flag keeps the coroutine from starting twice while the coin keeps following the
            // target.
            if (HasReachedTarget(targetPosition) && !hasReachedTarget)
            {
                hasReachedTarget = true;
                StartCoroutine(ReachedTarget());
            }
        }
    }

    IEnumerator ReachedTarget()
    {
        // The coin's value is credited on arrival, before the fade begins.
        GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>().OnCoinReachedTarget(coinValue);

        float accum = 0;
        while (accum <= fadeDuration)
        {
            // Unscaled time lets the fade finish even when timeScale is zero, unlike the scaled
            // fly.
            accum += Time.unscaledDeltaTime;
            float progress = 1 - Mathf.Clamp01(accum / fadeDuration);
            gameObject.transform.localScale = Vector3.one * progress;
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, progress);
            yield return null;
        }
        // Deactivated rather than destroyed.
        gameObject.SetActive(false);
    }

    bool HasReachedTarget(Vector3 targetPos)
    {
        return Vector3.Distance(transform.position, targetPos) < distanceThreshold;
    }
}
