/*
 * Dialogue where the player sees their country flag and enters a driver name. When shown, it fills
 * in the stored name, or creates and saves a default one. The name is checked for allowed
 * characters and blank input before it is written back to GamePreferences. Closing is blocked
 * while isFirstLaunch is set or the name is invalid. In the demo flow, confirming also sends
 * tutorial analytics and shows a chest.
 */
using Analytics.Tracker;
using UnityEngine;
using UnityEngine.UI;

public class DriversLicenseDialogue : Dialogue
{
    /// <summary>
    /// A copy of the name taken when the dialogue opens. OnContinuePressed compares it with the
    /// final input to report whether the player changed the name.
    /// </summary>
    private string _initializeDriverName;

    public TMPro.TMP_InputField input;
    public TMPro.TextMeshProUGUI hintText;
    public Color wrongNameColor;
    public GameObject continueButton;
    public GameObject welcomeTitle;
    public GameObject closeButton;

    [SerializeField]
    public Image _flagIconImageField;


    public bool isFirstLaunch;


    public override void Show()
    {
        base.Show();

        string country = GamePreferences.Instance.UserCountry;
        // A stored country of "UNKNOWN", in any letter case, is replaced by the
        // CountryLanguageResolver result before the flag is loaded.
        if (country.Equals("UNKNOWN", System.StringComparison.OrdinalIgnoreCase))
        {
            country = GetComponent<CountryLanguageResolver>().Resolve();
        }
        _flagIconImageField.sprite = DataController.Instance.LoadCountryFlag(country);

        AudioController.instance.PlayButtonClick();
        Initialize();
    }

    private void Initialize()
    {
        if (string.IsNullOrEmpty(GamePreferences.Instance.UserName))
        {
            hintText.text = LocalizationService.Instance.GetTextByKey("enter_name");
            // Random.Range with int arguments excludes the upper bound, so the default name gets a
            // suffix from 100 to 998. The default name is saved right away, even if the player
            // never confirms.
            string defaultName = LocalizationService.Instance.GetTextByKey("driver_name") + UnityEngine.Random.Range(100, 999);
            input.text = defaultName;
            GamePreferences.Instance.UserName = defaultName;
        }
        else
        {
            input.text = GamePreferences.Instance.UserName;
        }
        _initializeDriverName = input.text;
    }

    public override void Hide()
    {
        // While isFirstLaunch is true, this call leaves the dialogue open. The dialogue only
        // closes when that flag is clear and the name passes IsNameAllowed.
        if (!isFirstLaunch && IsNameAllowed())
        {
            UpdateDriverName();
            AudioController.instance.PlayButtonClick();
            base.Hide();
        }
    }

    protected override void OnDialogueShown() { }

    protected override void OnDialogueHidden() { }

    public void OnLaunchURL(string url)
    {
        AudioController.instance.PlayButtonClick();
        Application.OpenURL(url);
    }

    public void OnEndEdit() { }

    bool isOnlySpaces(string s)
    {
        foreach (char c in input.text)
        {
            if (c != ' ')
                return false;
        }
        return true;
    }

    /// <summary>
    /// Accepts printable ASCII (32–126), Latin-1 (0x00A0–0x00FF) and Cyrillic (0x0400–0x04FF). Any
    /// other character logs an error and makes the method return false. An empty string returns
    /// true.
    /// </summary>
    bool isInEnglish(string s)
    {
        foreach (char c in s)
        {
            if (((int)c < 32 || (int)c > 126) &&
                ((int)c < 0x0400 || (int)c > 0x04FF) &&
                ((int)c < 0x00A0 || (int)c > 0x00FF) &&
                ((int)c < 0x00A0 || (int)c > 0x00FF))
            {
                Debug.LogError(c + " or " + (int)c + " is not in string");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Checks run in order: allowed characters, then all-spaces, then empty. "  Bob " passes and is
    /// trimmed to "Bob". "   " fails the all-spaces check and is trimmed to an empty string. Any
    /// failure turns the hint text wrongNameColor, and a pass resets it to translucent black.
    /// </summary>
    private bool IsNameAllowed()
    {
        bool allowed = true;

        if (!isInEnglish(input.text))
        {
            input.text = input.text.Trim();
            hintText.color = wrongNameColor;

            return false;
        }
        if (isOnlySpaces(input.text))
        {
            input.text = input.text.Trim();
            hintText.color = wrongNameColor;

            return false;
        }
        if (string.IsNullOrEmpty(input.text))
        {
            hintText.color = wrongNameColor;
            return false;
        }
        else
        {
            input.text = input.text.Trim();
            hintText.color = new Color(0f, 0f, 0f, 0.35f);
        }
        return allowed;
    }

    public void OnContinuePressed()
    {
        if (IsNameAllowed())
        {
            AudioController.instance.PlayButtonClick();
            Hide();

            if (DemoLevelManager.Instance != null)
            {
                var isGoogleConnected = false;
                var isNameEntered = !_initializeDriverName.Equals(input.text);
                AnalyticsTracker.TutorialDriverslicenseClosed(isNameEntered, FacebookManager.instance.IsLoggedIn(), isGoogleConnected);
            }
        }
    }

    /// <summary>
    /// Sets both the field and the saved name directly, without passing the name through
    /// IsNameAllowed.
    /// </summary>
    public void ChangeNameToFacebook(string str)
    {
        input.text = str;
        GamePreferences.Instance.UserName = str;
    }

    /// <summary>
    /// Saves the input only when it differs from the stored name. It then shows the chest whenever
    /// a DemoLevelManager is present.
    /// </summary>
    public void UpdateDriverName()
    {
        if (!GamePreferences.Instance.UserName.Equals(input.text))
        {
            GamePreferences.Instance.UserName = input.text;
        }

        if (DemoLevelManager.Instance != null)
        {
            DemoLevelManager.Instance.ShowChest();
        }
    }
}
