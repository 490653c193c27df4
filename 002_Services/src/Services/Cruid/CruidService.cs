/*
 * Keeps the local UserState in step with the server copy. After login, RefreshUserState decides
 * whether to pull the server model, fetch the player's country, or do nothing, and reports
 * progress ending in Finish. SendModelToServer pushes local changes when the state is marked as
 * changed. Both directions use a server-issued data key that is persisted in SecurePlayerPrefs,
 * sent back with status checks and saves, and replaced whenever the server returns a new one.
 * Initialize must run before either call.
 */
using System;
using Model.User.Parts;
using SecPlayerPrefs;
using Services.Cruid.Utils;
using Services.NetworkLayer;
using Transport.Messages.Common;
using Transport.Messages.Model.User;
using UnityEngine;

namespace Services.Cruid
{
    public class CruidService : MonoSingleton<CruidService>
    {
        /// <summary>
        /// Storage key under which the data key survives restarts.
        /// </summary>
        private const string SERVER_DATA_KEY = "cs.sdk";
        
        private NetworkService _networkService;

        private UserState _userState;
        /// <summary>
        /// Set while a save is in flight, so overlapping calls return at once.
        /// </summary>
        private bool _requestSend;
        private string _serverDataKey = string.Empty;


        public void Initialize(UserState userState, NetworkService networkService)
        {
            _userState = userState;
            _networkService = networkService;
            _serverDataKey = SecurePlayerPrefs.GetString(SERVER_DATA_KEY);
        }

        public void RefreshUserState(int authorizedUserId, Action<EAuthorizationProgress> progressCallback)
        {
            SetAuthorizationProgress(progressCallback, EAuthorizationProgress.GetRemoteModelStatus);
            
            // A stored user ID from another account means the local data belongs to someone else,
            // so the server model is pulled without a status check; e.g. stored 42 with authorized
            // 7 pulls, while stored 0, or 42 with authorized 42, asks for the status.
            if (_userState.UserId != 0 && _userState.UserId != authorizedUserId)
            {
                GetModelFromServer(progressCallback);
            }
            else
            {
                // Every branch below, success or failure, ends by reporting Finish.
                _networkService.SendRequest<IntMessage>(
                    RequestUrlConsts.CRUID_STATUS,
                    new StringMessage {Value = _serverDataKey},
                    (status) =>
                    {
                        EModelStatus modelStatus = (EModelStatus) status.Value;

                        if(modelStatus == EModelStatus.ClientShouldGetModelFromServer)
                        {
                            GetModelFromServer(progressCallback);
                        }
                        else if (_userState.Country == null || _userState.Country.Equals("UNKNOWN", StringComparison.OrdinalIgnoreCase))
                        {
                            _networkService.SendRequest<StringMessage>(
                                RequestUrlConsts.GET_USER_COUNTRY,null,
                                (msg) =>
                                {
                                    _userState.Country = msg.Value;
                                    SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                                },
                                () =>
                                {
                                    SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                                });
                        }
                        else
                        {
                            SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                        }
                    },
                    () =>
                    {
                        SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                    });
            }
        }

        private void GetModelFromServer(Action<EAuthorizationProgress> progressCallback)
        {
            SetAuthorizationProgress(progressCallback, EAuthorizationProgress.UpdateLocalModel);
            
            _networkService.SendRequest<UserTransferMessage>(RequestUrlConsts.CRUID_GET, null, 
                (msg) =>
                {
                    var deserializer = new UserStateDeserializer(_userState);
                    deserializer.UpdateLocalModel(msg.UserState);
                    
                    // The key that came with the pulled model replaces the stored one before
                    // Finish is reported.
                    SetDataKey(msg.DataKey);
                    
                    SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                },
                () =>
                {
                    SetAuthorizationProgress(progressCallback, EAuthorizationProgress.Finish);
                });
        }

        public void SendModelToServer()
        {
            if (_requestSend)
            {
                return;
            }

            // The changed flag is cleared here, before sending, so edits made while the request is
            // in flight set it again and get picked up.
            bool shouldSendModel = _userState.GetModelWasChangedAndReset();

            if (shouldSendModel)
            {
                _requestSend = true;
                
                var userStateMessage = UserStateSerializer.Serialize(_userState);
                var request = new UserTransferMessage(userStateMessage, _serverDataKey);

                _networkService.SendRequest<BooleanStringMessage>(
                    RequestUrlConsts.CRUID_SET,
                    request,
                    (msg) =>
                    {
                        if (msg.Success)
                        {
                            SetDataKey(msg.Message);
                            _requestSend = false;
                            
                            // Sends again at once for any changes made during the request; when
                            // nothing changed, the call returns without sending.
                            SendModelToServer();
                        }
                        else
                        {
                            // Restores the changed flag so the next call resends the whole model.
                            _userState.SetDirty();
                            _requestSend = false;
                        }
                    },
                    () =>
                    {
                        _userState.SetDirty();
                        _requestSend = false;
                    });
            }
        }

        private void SetDataKey(string dataKey)
        {
            _serverDataKey = dataKey;
            // Persisted at once, so the next session starts its status check with the latest key.
            SecurePlayerPrefs.SetString(SERVER_DATA_KEY, _serverDataKey);
        }
        
        private void SetAuthorizationProgress(Action<EAuthorizationProgress> callback, EAuthorizationProgress progress)
        {
            callback?.Invoke(progress);
        }
    }
}
