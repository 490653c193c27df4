/*
 * Start-up screen that waits for authentication. Awake resets the time settings and shows the
 * connecting text. Start waits one second, then runs a coroutine that animates dots until the
 * authorization service reports success, and then opens the main menu display. The main menu in
 * turn calls LogoFadeOut and LogoFadeIn on this singleton around showing the player's rank.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ZaldeTra.Localization.Supporting.TMPro;
using TMPro;

public partial class GameSparksConnectionVerificationDisplay : DisplaySingleton<GameSparksConnectionVerificationDisplay, GameSparksConnectionVerificationDisplay.GameSparksConnectionVerificationDisplayData>
{
    #region Variables		

    /// <summary>
    /// Seconds between dot updates and authentication checks; cached once in Awake as a
    /// WaitForSeconds that is reused on every loop.
    /// </summary>
    [SerializeField]
    private float                   _connectionVerificationDelayIntervalValue = 2.1f;
    private WaitForSeconds          _connectionVerificationDelay;

    [SerializeField]
    private TextMeshProUGUI         _processMessageTextField;

    [SerializeField]
    private TextMeshProUGUI         _connectingDotsTextField;

    [SerializeField]
    private MainMenuDisplay         _mainMenuDisplay;

    [SerializeField]
    private GameObject              _cheatButton;

    public Animator LogoAnimator;

    [Header("Data holder for menu")]
    public DriversLicenseDialogue DriversLicenseDiag;

    private Coroutine               _verificationProcess;

    #endregion Variables

    #region Methods

    private IEnumerator VerifyAuthenticationProcess()
    {
        _processMessageTextField.text = LocalizationService.Instance.GetTextByKey("connecting_to_server");

        while(!Services.Authorization.AuthorizationService.Instance.Authenticated)
        {
            // Cycles the dots: "." becomes "..", then "...", then resets to empty and gets one dot
            // again.
            if(_connectingDotsTextField.text == "...")
            {
                _connectingDotsTextField.text = string.Empty;
            }

            _connectingDotsTextField.text += ".";

            // The cached wait uses scaled time, which Awake set to normal speed.
            yield return _connectionVerificationDelay;
        }

        _mainMenuDisplay.Open();
    }

    public void LogoFadeIn()
    {
        LogoAnimator.Play("ButtonFadeIn");
    }
    public void LogoFadeOut()
    {
        LogoAnimator.Play("ButtonFadeOut");
    }


    protected override void Awake ()
    {
        base.Awake();

        // Time scale and physics step are reset here, so timing starts normal whatever earlier
        // code left them at.
        Time.timeScale = 1f;

        Time.fixedDeltaTime = 0.02f;

        _connectionVerificationDelay = new WaitForSeconds(_connectionVerificationDelayIntervalValue);

        _processMessageTextField.text = LocalizationService.Instance.GetTextByKey("connecting_to_server");
        _connectingDotsTextField.text = ".";
    }

    public override void DisplayData(GameSparksConnectionVerificationDisplayData displayData)
    {

    }

    // Start is called before the first frame update
    private IEnumerator Start ()
    {
        yield return new WaitForSeconds(1f);
       
        StartCoroutine(VerifyAuthenticationProcess());
    }
    #endregion Methods
}
