using System;
using UnityEngine;
using UnityEngine.UI;
using ZaldeTra.Localization;

/// <summary>
/// Vehicle filter of the level leaderboard: "all vehicles" first, then one option per
/// EVehicleType. The pick goes to the callback given to Show, null meaning all vehicles.
/// </summary>
public class VehicleFilterDialog : Dialogue
{
    [SerializeField]
    private Button _optionPrefab;
    [SerializeField]
    private Transform _optionsContainer;

    private Action<EVehicleType?> _onSelected;
    private bool _optionsCreated;

    public void Show(Action<EVehicleType?> onSelected)
    {
        _onSelected = onSelected;

        // The options are built on the first show only; later shows just swap the callback.
        if (!_optionsCreated)
        {
            _optionsCreated = true;

            AddOption(null, "lb_btn_all_vehicles");

            foreach (EVehicleType type in Enum.GetValues(typeof(EVehicleType)))
            {
                AddOption(type, $"vehicle_name_{type.ToString()}");
            }
        }

        AudioController.instance.PlayButtonClick();
        Show();
    }

    private void AddOption(EVehicleType? type, string localizationKey)
    {
        Button option = Instantiate(_optionPrefab, _optionsContainer);
        option.GetComponentInChildren<UILocalization>(true).Key = localizationKey;
        option.onClick.AddListener(() => OnOptionPressed(type));
    }

    private void OnOptionPressed(EVehicleType? type)
    {
        Hide();

        _onSelected(type);
    }

    protected override void OnDialogueShown()
    {
    }

    protected override void OnDialogueHidden()
    {
    }
}
