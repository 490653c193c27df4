using Analytics.Tracker;
using Services.Authorization;
using Services.Cruid;
using Services.LeaderBoards;
using Services.NetworkLayer;
using Services.NotificationService;
using Services.TimeServices;
using UnityEngine;

/// <summary>
/// The first scene's start object: creates the user state and the services, joins them and signs in
/// anonymously with the device UID.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    [SerializeField]
    private string _serverUrl = RequestUrlConsts.SERVER_URL;

    [SerializeField]
    private string _checkInternetConnectionUrl = RequestUrlConsts.CHECK_INTERNET_CONNECTION_SERVER_URL;

    /// <summary>
    /// The last sign-in step reported; Finish once the saved progress is synced.
    /// </summary>
    public EAuthorizationProgress Progress { get; private set; }

    private void Start()
    {
        var userState = new UserState();
        GamePreferences.Initialize(userState, new TestModeConfigurator());

        var networkService = gameObject.AddComponent<NetworkService>();
        networkService.ServerUrl = _serverUrl;
        networkService.CheckInternetConnectionUrl = _checkInternetConnectionUrl;

        var cruidService = gameObject.AddComponent<CruidService>();
        cruidService.Initialize(userState, networkService);
        var authorizationService = gameObject.AddComponent<AuthorizationService>();
        authorizationService.Initialize(networkService, cruidService);
        gameObject.AddComponent<LeaderBoardsService>().Initialize(networkService);
        gameObject.AddComponent<CommercialBreakTimer>().Initialize(networkService);

        var notificationService = gameObject.AddComponent<LocalNotificationService>();
        notificationService.Initialize(userState);
        notificationService.InitialSetupNotifications();
        // Analytics reads the ad counters with every event.
        gameObject.AddComponent<AdManager>();
        AnalyticsTracker.Initialize();

        var deviceUid = GamePreferences.Instance.DeviceUID;
        authorizationService.Authorization(EAccountType.AnonymousAccount, null, deviceUid, progress =>
        {
            Progress = progress;
            Debug.Log($"Authorization: {progress}");
        });
    }
}
