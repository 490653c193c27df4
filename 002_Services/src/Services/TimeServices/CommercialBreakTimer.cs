/*
 * Decides whether an ad break may be shown. StartTimer clears the flag and asks the server for a
 * timeout; when the request fails or the service is disconnected, it uses 180 seconds. After that
 * many seconds the flag turns back on. VIP users never get the flag set and never see breaks.
 */
using System.Collections;
using Services.NetworkLayer;
using Transport.Messages.Common;

namespace Services.TimeServices
{
    /// <summary>
    /// Таймер показа рекламы
    /// плюс определяет показывать её, или нет
    /// </summary>
    public class CommercialBreakTimer : MonoSingleton<CommercialBreakTimer>
    {
        /// <summary>
        /// True until the first StartTimer, so a break can be shown before any timer has run.
        /// </summary>
        private bool _needShowCommercialBreak = true;
        private NetworkService _networkService;
        private UnityEngine.Coroutine _timerCoroutine;

        public void Initialize(NetworkService networkService)
        {
            _networkService = networkService;
        }
        
        /// <summary>
        /// Initialize must have supplied the network service first. Any earlier countdown is
        /// stopped, and the flag stays false until the server reply starts a new countdown and it
        /// finishes.
        /// </summary>
        public void StartTimer()
        {
            if (_timerCoroutine != null)
                StopCoroutine(_timerCoroutine);
            
            if (GamePreferences.Instance.UserVip)
                return;
            
            _needShowCommercialBreak = false;
            
            _networkService.SendRequest<IntMessage>(RequestUrlConsts.SYSTEM_COMMERCIAL_BREAK_TIMEOUT, null, message =>
            {
                _timerCoroutine = StartCoroutine(TimerCoroutine(message.Value));
            },
            null, 
            () => new IntMessage(180));
        }

        private IEnumerator TimerCoroutine(int timeOut)
        {
            yield return new UnityEngine.WaitForSeconds(timeOut);
            _needShowCommercialBreak = true;
        }

        public bool NeedShowCommercialBreak => _needShowCommercialBreak && !GamePreferences.Instance.UserVip;
    }
}
