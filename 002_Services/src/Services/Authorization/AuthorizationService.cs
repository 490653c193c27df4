/*
 * Authenticates with the game server using an account type, user UID and device UID, and keeps the
 * session alive. A public Authorization call stores the request message and reports progress. The
 * shared coroutine sends it, keeps the returned user ID and access token on the NetworkService,
 * then hands progress on to CruidService to sync the user model. Any HTTP error clears the login
 * and schedules a retry after AUTHORIZATION_TIMEOUT seconds, and a restored connection retries at
 * once when no token is held; both retries reuse the stored message and report no progress.
 * Initialize must run first, since every path uses the NetworkService it stores.
 */
using System;
using System.Collections;
using Services.Cruid;
using Services.NetworkLayer;
using Transport.Messages.Requests.Authorization;
using Transport.Messages.Responses.Authorization;
using UnityEngine;

namespace Services.Authorization
{
    public class AuthorizationService : MonoSingleton<AuthorizationService>
    {
        private const float AUTHORIZATION_TIMEOUT = 60f;

        private const string ERROR_TOKEN_EXPARED = "error_token_expared";
        private const string ERROR_TOKEN_ANOTHER_SESSION_STARTED = "error_another_session_started";
        
        /// <summary>
        /// True while a coroutine is running, so a second trigger during the 60-second wait after
        /// an HTTP error is dropped rather than queued.
        /// </summary>
        private bool _processAuthorization;
        /// <summary>
        /// Kept after the first call so retries that have no caller input can resend it; null until
        /// the public Authorization runs.
        /// </summary>
        private AuthorizationRequestMessage _authorizationRequestMessage;

        private NetworkService _networkService;
        private CruidService _cruidService;

        public int UserId { get; private set; }

        public void Initialize(NetworkService networkService, CruidService cruidService)
        {
            _networkService = networkService;
            _networkService.OnConnectionRestored += OnConnectionRestored;
            _networkService.OnHttpError += OnHttpError;
            _cruidService = cruidService;
        }

        /// <summary>
        /// True once a successful response has set the token; Clear resets it to false.
        /// </summary>
        public bool Authenticated => _networkService != null && _networkService.AccessToken != null;

        public void Authorization(EAccountType accountType, string userUid, string deviceUid, Action<EAuthorizationProgress> progressCallback)
        {
            _authorizationRequestMessage = new AuthorizationRequestMessage((int) accountType, userUid, deviceUid);
            
            SetAuthorizationProgress(progressCallback, EAuthorizationProgress.ServerAuthorization);
            Authorization(0f, progressCallback);
        }
        
        private void Authorization(float timeout, Action<EAuthorizationProgress> progressCallback)
        {
            if (_processAuthorization) return;

            StartCoroutine(AuthorizationCoroutine(timeout, progressCallback));
        }

        private IEnumerator AuthorizationCoroutine(float timeout, Action<EAuthorizationProgress> progressCallback)
        {
            _processAuthorization = true;
            try
            {
                if (timeout > 0f)
                {
                    yield return new WaitForSeconds(timeout);
                }

                if (_authorizationRequestMessage != null)
                {
                    _networkService.Clear();

                    _networkService.SendRequest<AuthorizationResponseMessage>(
                        RequestUrlConsts.AUTHENTICATION,
                        _authorizationRequestMessage,
                        response =>
                        {
                            if (response.Success)
                            {
                                UserId = response.UserId;
                                _networkService.AccessToken = response.AccessToken;
                                
                                // Finish is not reported here; CruidService continues the progress
                                // sequence and reports it itself.
                                _cruidService.RefreshUserState(UserId, progressCallback);
                            }
                            else
                            {
                                Debug.LogError(string.Format("Authorization Service : Authorization error [{0}]", response.ErrorMessage));
                                SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                            }
                        },
                        () => SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish));
                }
                else
                {
                    // Reached when a retry fires before any public Authorization call has supplied
                    // the message.
                    Debug.LogError("Authorization Service : Try call internal Authorization() with _authorizationRequestMessage = null");
                }
            }
            finally
            {
                _processAuthorization = false;
            }
        }

        private void SetAuthorizationProgress(Action<EAuthorizationProgress> callback, EAuthorizationProgress progress)
        {
            callback?.Invoke(progress);
        }
        
        private void OnHttpError(long code, string error)
        {
            Clear();
            // Every HTTP error, whatever its code, lands here; after Clear, Authenticated is
            // false, so OnConnectionRestored would also try to log in, but the coroutine already
            // running blocks a second start.
            Authorization(AUTHORIZATION_TIMEOUT, null);
        }

        private void Clear()
        {
            _networkService.AccessToken = null;
            UserId = 0;
        }

        private void OnConnectionRestored()
        {
            if (!Authenticated)
            {
                Authorization(0f, null);
            }
        }
    }
}
