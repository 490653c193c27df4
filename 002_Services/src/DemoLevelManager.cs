/*
 * Runs the tutorial level as a singleton. The first tap starts the run and its release enables the
 * control buttons. The class also provides the slow-motion, chest, success and exit steps that
 * other objects call. Slow motion tweens Time.timeScale with DOTween and scales
 * Time.fixedDeltaTime, while a rotation sprite follows the vehicle and one indicator circle shows
 * the direction. ResetLevel and GoToMenu clear the static Instance before loading a scene, so that
 * scene's manager can claim it in Awake.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SecPlayerPrefs;

using Debug = UnityEngine.Debug;

public class DemoLevelManager : MonoBehaviour
{
    public Button[] ControlButtons;
    public GameObject IndicatorCircleRight;
    public GameObject IndicatorCircleLeft;
    public GameObject RotationImage;
    public GameObject TipInfoPanel;
    public GameObject SuccessPanel;
    [HideInInspector] public bool ShowingCircles = true;
    public GameObject GameLogo;
    public GameObject DriverLicenseDialog;
    public Chest.CustomizationReward[] CustomizationRewards;
    public PlayerCostumeSetting PlayerCostumeForChest;
    
    public bool InitialButtonPressedOnce;
    [SerializeField] private Animator _parentAnimator;
    [SerializeField] private GameplayHudController _hudController;
    [SerializeField] private GameObject _startText;
    [SerializeField] private ChestRevealScreen _chestRevealScreen;
    
    private VehicleController _vehicleController;
    private Camera _cam;
    /// <summary>
    /// Set to 0.02 in Start and restored as the fixed step whenever slow motion ends or the level
    /// is left.
    /// </summary>
    private static float _initialFixedDelta;

    [SerializeField] private float _slomoChangeDuration;
    [HideInInspector] public bool IsSloMo;
    [Header("Slo-Mo Settings")]
    [SerializeField] private float _timeScale = 1;
    /// <summary>
    /// Stays true while a time tween runs; ChangeTimeScale ignores every call until the tween's
    /// OnComplete clears it.
    /// </summary>
    private bool _stateChanging;
    private Tween _timeTween;
    private Tween _fadeTween;
    private GameObject _currentActiveCircle;

    /// <summary>
    /// Static and reset in Start; it becomes true when the first tap is released, and after that
    /// the tap handling in Update stops.
    /// </summary>
    public static bool HasRunOnce;

    public static DemoLevelManager Instance;

    public int AnalyticsLeavedHillNumber { get; set; }
    public float StartDemoTime { get; private set; }

   

    private void Awake()
    {
        // The first manager keeps Instance. Destroy(this) removes only the duplicate component,
        // and the rest of Awake still runs for it.
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }

        IndicatorCircleRight.SetActive(true);
        IndicatorCircleRight.GetComponent<Animator>().Play("IndicatorCircle");
        _parentAnimator.Play("IndicatorCircle");
    }

    void Start()
    {
        HasRunOnce = false;
        _vehicleController = GameStateManager.Instance.CurrentVehicleController;
        _cam = Camera.main;
        // 0.02 s is Unity's default fixed step. Both time values are set here so the level starts
        // at normal speed whatever values were left before.
        _initialFixedDelta = 0.02f;
        Time.fixedDeltaTime = _initialFixedDelta;
        Time.timeScale = 1;
        
        Analytics.Tracker.AnalyticsTracker.TutorialStarted();
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0) && !HasRunOnce)
        {
            _hudController.OnGameStarted();
            _startText.SetActive(false);
            GameLogo.GetComponent<Animator>().Play("TipZoomOut");
        }

        // The start time is taken on release and measured from level load; GoToMenu reports the
        // tutorial length from it.
        if (Input.GetMouseButtonUp(0) && !HasRunOnce)
        {
            HasRunOnce = true;
            StartDemoTime = Time.timeSinceLevelLoad;
            ControlButtons[0].interactable = true;
            ControlButtons[1].interactable = true;
        }
    }

    private void FixedUpdate()
    {
        // While the rotation sprite is shown, it is moved onto the vehicle each physics step.
        if (RotationImage.activeInHierarchy)
        {
            RotationImage.transform.position = _vehicleController.transform.position;
        }
    }
    
    public void ResetLevel()
    {
        AudioController.instance.PlayButtonClick();
        // Instance is cleared so the reloaded scene's manager becomes the new instance instead of
        // destroying itself.
        Instance = null;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void EnableTip()
    {
        TipInfoPanel.SetActive(true);
    }

    public void ShowChest()
    {
        Chest chest = new Chest();
        chest.TypeStatus = Chest.ETypeStatus.tutorial_chest;
        // The tutorial reward is fixed because min equals max: 10000 coins and 15 gems.
        chest.maxCoinReward = 10000;
        chest.minCoinReward = 10000;
        chest.chestOpened = _chestRevealScreen.chestIcon.sprite;
        chest.customizationsReward = CustomizationRewards;
        chest.maxGemReward = 15;
        chest.minGemReward = 15;
        _chestRevealScreen.ShowScreen(chest, 99);
        
        Analytics.Tracker.AnalyticsTracker.TutorialRewardscreenShown();
    }

    public void EnableSuccess()
    {
        SuccessPanel.SetActive(true);
        DriverLicenseDialog.GetComponent<DriversLicenseDialogue>().Show();
        
        Analytics.Tracker.AnalyticsTracker.TutorialDriverslicenseShown();
    }

    public IEnumerator GoToMenu()
    {
        SecurePlayerPrefs.SetString("DemoPlayed", "notnull");
        // The duration is truncated to whole seconds: starting at 5.0 and finishing at 70.8
        // reports 65.
        Analytics.Tracker.AnalyticsTracker.TutorialFinished((int)(Time.timeSinceLevelLoad - StartDemoTime));
        // Passes the collected coins plus the trick coins plus a 10000 bonus.
        GamePreferences.Instance.SetCoins(CoinCollector.collectedCoins + CoinCollector.trickCoins + 10000, "tutorial_game_play");
        GamePreferences.Instance.SetTickets(TicketCollector.collectedTickets);
        GamePreferences.Instance.SaveDataToCloud();
        Instance = null;
        Time.timeScale = 1;
        Time.fixedDeltaTime = _initialFixedDelta;
        TransitionEffect.instance.HideScreen(null);
        // Waits one real second for the transition before loading the menu.
        yield return new WaitForSecondsRealtime(1);
        AudioController.instance.PlayMainMenuMusic();
        SceneManager.LoadScene("MainMenu");
    }

    #region DEMO PREPARATIONS

    public void CheckRightCircle()
    {
        if(IndicatorCircleRight.activeInHierarchy)
        {
            IndicatorCircleRight.SetActive(false);
        }
    }

    #endregion

    public void ChangeTimeScale(float angularVelocity)
    {
        // A call made while a change is in progress is dropped, not queued.
        if (_stateChanging) return;
        
        if(!IsSloMo)
        {
            _stateChanging = true;
            RotationImage.SetActive(true);

            if(_fadeTween != null) _fadeTween.Kill();
            _fadeTween = RotationImage.GetComponentInChildren<SpriteRenderer>().DOFade(1, _slomoChangeDuration);

            
            if(_timeTween != null) _timeTween.Kill();
            // Eases the time scale from its current value to _timeScale over _slomoChangeDuration.
            _timeTween = DOVirtual.Float(Time.timeScale, _timeScale, _slomoChangeDuration, x => Time.timeScale = x).OnComplete(()=> {
                _stateChanging = false;
            });
            // The current fixed step is scaled by the target, so physics keeps its step per scaled
            // second: 0.02 × 0.25 gives 0.005.
            Time.fixedDeltaTime = Time.fixedDeltaTime * _timeScale;

            IsSloMo = true;

            // A positive angular velocity shows the left circle with the sprite unflipped; zero or
            // negative shows the right circle with the sprite flipped.
            if (angularVelocity > 0.0f)
            {
                RotationImage.GetComponentInChildren<SpriteRenderer>().flipX = false;
                IndicatorCircleLeft.SetActive(true);
                _currentActiveCircle = IndicatorCircleLeft;
            }
            else
            {
                RotationImage.GetComponentInChildren<SpriteRenderer>().flipX = true;
                IndicatorCircleRight.SetActive(true);
                _currentActiveCircle = IndicatorCircleRight;
            }
        }
        else
        {
            _stateChanging = true;
            
            if(_fadeTween != null) _fadeTween.Kill();
            // The fade-out always lasts 1 second, and the sprite is deactivated when it ends.
            _fadeTween = RotationImage.GetComponentInChildren<SpriteRenderer>().DOFade(0, 1).OnComplete(()=> 
                {
                    RotationImage.SetActive(false);
                }
            );


            if(_timeTween != null) _timeTween.Kill();
            _timeTween = DOVirtual.Float(Time.timeScale, 1, _slomoChangeDuration, x => 
            {
                    Time.timeScale = x;
                    // IsSloMo turns false on the first tween step, not when the tween finishes.
                    IsSloMo = false;   
            }).OnComplete(()=> {
                _stateChanging = false;
                
            });
            // The fixed step returns to normal at once while the time scale is still easing up.
            Time.fixedDeltaTime = _initialFixedDelta;

            // This is the circle chosen when slow motion began; only the entry branch assigns it.
            _currentActiveCircle.SetActive(false);
        }
    }

    public void ResetTimeScale()
    {
        // Unlike the exit branch of ChangeTimeScale, these tweens are not stored, and IsSloMo and
        // _stateChanging are left as they are.
        RotationImage.GetComponentInChildren<SpriteRenderer>().DOFade(0, 1).OnComplete(()=> 
            {
                RotationImage.SetActive(false);
            }
        );
        DOVirtual.Float(Time.timeScale, 1, _slomoChangeDuration, x => Time.timeScale = x);
        Time.fixedDeltaTime = _initialFixedDelta;
    }
}
