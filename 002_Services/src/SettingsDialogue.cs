/*
 * Settings dialog: on Show it fills in the app version, volume toggles, FPS toggle and stored user
 * ID. Its button handlers open links, compose a support mail, quit, toggle the FPS counter and
 * create the reporter.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using TMPro;

public class SettingsDialogue : Dialogue 
{
    public GameObject reporterPrefab;
    public TextMeshProUGUI gameVersionText;
    public TextMeshProUGUI shortCodeText;

    public VolumeToggleButton musicToggle;
    public VolumeToggleButton soundToggle;
    public SettingsToggle fpsToggle;
    
    private int _shortCode;

    /// <summary>
    /// Static, so the reporter is created at most once per run, across all dialog instances.
    /// </summary>
    static bool isReporterInstantiated = false;

    /// <summary>
    /// Declared as a new member rather than an override, so Initialize and the click sound run only
    /// when Show is called through a SettingsDialogue reference.
    /// </summary>
    public void Show()
    {
        base.Show();

        Initialize();
        AudioController.instance.PlayButtonClick();
    }

    private void Initialize()
    {
        gameVersionText.text = Application.version;
        musicToggle.Initialize();
        soundToggle.Initialize();
        
        bool fpsToggled = GamePreferences.Instance.GetFPSToggle();
        fpsToggle.Initialize(fpsToggled);

        _shortCode = GamePreferences.Instance.GetCurrentUserId();
        shortCodeText.text = "ID: " + _shortCode;
    }

    public void Hide()
    {
        AudioController.instance.PlayButtonClick();
        base.Hide();
    }

    protected override void OnDialogueShown()
    {
    }

    protected override void OnDialogueHidden()
    {
    }

    public void OnLaunchURL(string url)
    {
        AudioController.instance.PlayButtonClick();
        Application.OpenURL(url);
    }

    public void ContactSupport()
    {
        string shortCodeString = _shortCode.ToString();
        shortCodeText.text = "ID: " + shortCodeString;
        AudioController.instance.PlayButtonClick();

        // Subject and body are escaped separately, so the query keeps its literal ? and &
        // separators.
        string email = "support@publisher.example";
        string subject = MyEscapeURL("Adventure Racing Game - Feedback & Suggestions");
        string body = MyEscapeURL("Player ID: " + shortCodeString);

        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// EscapeURL turns spaces into +, which mail clients would show literally, so they are
    /// rewritten as %20.
    /// </summary>
    private string MyEscapeURL (string url)
    {
        return WWW.EscapeURL (url).Replace ("+", "%20");
    }

    public void OnExitGame()
    {
        AudioController.instance.PlayButtonClick();
        Application.Quit();
    }

    public void OnToggleFpsDisplay()
    {
        AudioController.instance.PlayButtonClick();

        // The stored preference is flipped first, then read back, so the counter follows the saved
        // value.
        GamePreferences.Instance.SetFPSToggle(!GamePreferences.Instance.GetFPSToggle());
        FPSCounter.instance.SetActive(GamePreferences.Instance.GetFPSToggle());
    }

    public void OnShowReporter()
    {
        if(!isReporterInstantiated)
        {
            Instantiate(reporterPrefab);
            isReporterInstantiated = true;
        }
    }
}
