/*
 * Shows an airtime banner and pays coins while the tagged vehicle's AirDetector reports full
 * airing. Time is counted from lift-off; after airingDelay the banner appears, and each
 * coinRewardRate seconds of airtime pays coinRewardAmount through CoinCollector. On landing, the
 * hide animation plays and the counters reset, and isHiding blocks counting until the animation
 * finishes.
 */
using ZaldeTra.Localization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class AirTrickController : MonoBehaviour
{
    public TextMeshProUGUI airText;
    public int coinRewardAmount;
    public float coinRewardRate;
    public float airingDelay;
    public float accum;
    public float coinAccum;
    public bool isAiring;
    public bool isHiding;

    public Animator revealAnimator;
    public Animator hideAnimator;

    AirDetector airDetector;
    CoinCollector coinCollector;

    void Start()
    {
        airDetector = GameObject.FindGameObjectWithTag("Vehicle").GetComponent<AirDetector>();
        coinCollector = GameObject.FindGameObjectWithTag("Coin Collector").GetComponent<CoinCollector>();
    }

    void Update()
    {
        if(!airDetector.isVehicleBodyTouchingGround && airDetector.isAiring && !isHiding)
        {
            if (!isHiding)
            {
                accum += Time.deltaTime;
                // coinAccum also counts during the delay, so with delay 0.3 and rate 0.5 the
                // banner appears at 0.3 s and the first coin arrives at 0.5 s.
                coinAccum += Time.deltaTime;
                if (accum >= airingDelay)
                {
					if (!isAiring)
					{
						isAiring = true;
						OnStartedAiring();
					}

					UpdateAiring();
                }
            }
        }
        else
        {
			if (isAiring)
			{
				isAiring = false;
				OnStoppedAiring();
			}
            // Any break in airing, including frames spent hiding, zeroes both counters, so each
            // jump starts from zero.
            accum = 0;
            coinAccum = 0;
        }
    }

	void OnStartedAiring()
    {
        revealAnimator.Play("Show");
		hideAnimator.Play("Show");
	}

	void OnStoppedAiring()
	{
		hideAnimator.Play("Hide");
        StartCoroutine(ResetAnimation());
	}


    IEnumerator ResetAnimation()
    {
        isHiding = true;
        // After one fixed step the animator is on the Hide clip, so its length can be read; the
        // wait that follows uses scaled time.
        yield return new WaitForFixedUpdate(); //Let the hide animation start

        // Wait until it has finished the animation
		yield return new WaitForSeconds(hideAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.length);

		hideAnimator.Play("None");
		revealAnimator.Play("Hide");
		isHiding = false;   
    }

	void UpdateAiring()
    {
		if (coinAccum >= coinRewardRate)
		{
			// Subtracting keeps the leftover time and pays at most one reward per frame.
			coinAccum -= coinRewardRate;
			coinCollector.OnTrickPerformed(coinRewardAmount);
            
		}

        // The label is re-fetched from its UILocalization key every frame, so it follows the
        // current language.
        string text = LocalizationService.Instance.GetTextByKey(airText.GetComponent<UILocalization>()._key);
		// accum includes the delay and is shown to one decimal: 1.26 gives RoundToInt(12.6) = 13,
		// shown as 1.3.
		airText.text = text + "\n+" + (Mathf.RoundToInt(accum * 10) / 10f) + LocalizationService.Instance.GetTextByKey(key: "unit_seconds");
    }
}
