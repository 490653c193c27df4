using TMPro;
using UnityEngine;

/// <summary>
/// One slot of the chest reveal screen. It shows coins, gems, the free gift or a customization item
/// and banks it when the reveal is done.
/// </summary>
[RequireComponent(typeof(Animator))]
public class RewardSlot : MonoBehaviour
{
    public bool isRevealed;
    public RewardFreeGift freeGiftReward;
    [SerializeField] private GameObject coinReward;
    [SerializeField] private TextMeshProUGUI coinsText;
    [SerializeField] private GameObject gemReward;
    [SerializeField] private TextMeshProUGUI gemsText;
    [SerializeField] private RewardCustomization customizationReward;

    private Animator _animator;
    private Chest _chest;
    private RewardSlotManager.SlotMeta.Type _type;
    private int _amount;
    private RewardCustomization.CustomizationRewardMeta _customization;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Empties the slot and hides every kind of reward in it.
    /// </summary>
    public void Reset()
    {
        isRevealed = false;
        _amount = 0;
        _customization = null;
        coinReward.SetActive(false);
        gemReward.SetActive(false);
        freeGiftReward.gameObject.SetActive(false);
        customizationReward.gameObject.SetActive(false);
        _animator.Play("Hidden");
    }

    public void SkipAnimation()
    {
        _animator.Play("Revealed");
    }

    public void RevealCoinReward(Chest chest)
    {
        _amount = Random.Range(chest.minCoinReward, chest.maxCoinReward + 1);
        coinsText.text = _amount.FormatToString();
        Reveal(chest, RewardSlotManager.SlotMeta.Type.COINS, coinReward);
    }

    public void RevealGemReward(Chest chest)
    {
        _amount = Random.Range(chest.minGemReward, chest.maxGemReward + 1);
        gemsText.text = _amount.FormatToString();
        Reveal(chest, RewardSlotManager.SlotMeta.Type.GEMS, gemReward);
    }

    public void RevealFreeGiftReward(Chest chest)
    {
        freeGiftReward.Initialize(chest);
        Reveal(chest, RewardSlotManager.SlotMeta.Type.REWARD, freeGiftReward.gameObject);
    }

    public void RevealCustomizationReward(Chest chest, RewardCustomization.CustomizationRewardMeta meta)
    {
        _customization = meta;
        customizationReward.Show(meta);
        Reveal(chest, RewardSlotManager.SlotMeta.Type.CUSTOMIZATION, customizationReward.gameObject);
    }

    /// <summary>
    /// Used when no customization item is left to give: the slot stays empty and banks nothing.
    /// </summary>
    public void ResetCustomizationReward()
    {
        _customization = null;
        customizationReward.gameObject.SetActive(false);
        isRevealed = false;
    }

    /// <summary>
    /// Coins and gems are banked with the chest's analytics reason; the free gift only when its
    /// video was watched; a customization item is unlocked.
    /// </summary>
    public void SaveCollectedReward()
    {
        string reason = _chest.GetAnalyticsReason();
        switch (_type)
        {
            case RewardSlotManager.SlotMeta.Type.COINS:
                GamePreferences.Instance.AddCoins(_amount, reason);
                break;
            case RewardSlotManager.SlotMeta.Type.REWARD:
                GamePreferences.Instance.AddCoins(freeGiftReward.CollectedCoins, reason);
                break;
            case RewardSlotManager.SlotMeta.Type.GEMS:
                GamePreferences.Instance.SetGems(GamePreferences.Instance.GetGems() + _amount, reason);
                break;
            default:
                UnlockCustomization();
                break;
        }
    }

    private void Reveal(Chest chest, RewardSlotManager.SlotMeta.Type type, GameObject view)
    {
        _chest = chest;
        _type = type;
        view.SetActive(true);
        isRevealed = true;
        _animator.Play("Reveal");
    }

    private void UnlockCustomization()
    {
        switch (_customization.rewardType)
        {
            case RewardCustomization.CustomizationRewardMeta.RewardType.PAINT_JOB:
                GamePreferences.Instance.UnlockVehiclePaintJob(_customization.paintJob._PaintType);
                break;
            case RewardCustomization.CustomizationRewardMeta.RewardType.WHEEL:
                GamePreferences.Instance.UnlockVehicleWheel(_customization.wheel._WheelType);
                break;
            default:
                // HAT to PROP are declared in the order of ECostumePart.
                GamePreferences.Instance.SetCostumePartUnlocked(_customization.costume.CostumeType, (ECostumePart)_customization.rewardType);
                break;
        }
    }
}
