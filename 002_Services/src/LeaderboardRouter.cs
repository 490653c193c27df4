/*
 * Scene singleton that only holds the row background sprites and alternating colors, exposed
 * read-only for LeaderboardDisplay to apply; both colors default to white until set in the
 * Inspector.
 */
using UnityEngine;
using UnityEngine.UI;


public class LeaderboardRouter : MonoSingleton<LeaderboardRouter>
{
    #region Variables

    /// <summary>
    /// Sprite for the signed-in user's own row; the non-highlight sprite below is used for all
    /// other rows.
    /// </summary>
    [SerializeField]
    private Sprite _backgroundHighlight;
    [SerializeField]
    private Sprite _backgroundNonHighlight;
    [SerializeField]
    private Color _backgroundOddColorField = Color.white;
    [SerializeField]
    private Color _backgroundEvenColorField = Color.white;

    public Color _BackgroundOddColorField
    {
        get
        {
            return _backgroundOddColorField;
        }
    }

    public Color _BackgroundEvenColorField
    {
        get
        {
            return _backgroundEvenColorField;
        }
    }

    public Sprite _BackgroundHighlight
    {
        get
        {
            return _backgroundHighlight;
        }
    }

    public Sprite _BackgroundNonHighlight
    {
        get
        {
            return _backgroundNonHighlight;
        }
    }

    #endregion Variables
}
