// Stands in for Cinemachine: virtual cameras with lens and framing settings, and a brain that follows the live one and blends.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;

        public static LensSettings Default { get { return new LensSettings { FieldOfView = 40f, OrthographicSize = 10f }; } }
    }

    public struct CinemachineBlendDefinition
    {
        /// <summary>Seconds a blend between two cameras takes.</summary>
        public float m_Time;
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        private static int _activations;
        internal int _activatedAt;

        /// <summary>The live camera is the active one with the highest priority, the last enabled among equals.</summary>
        public int m_Priority = 10;

        protected virtual void OnEnable() { _activatedAt = ++_activations; }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = LensSettings.Default;

        /// <summary>The pipeline component of that type on the camera's object or its children.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase { return GetComponentInChildren<T>(true); }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        /// <summary>Where the target sits on screen: 0.5 is the centre.</summary>
        public float m_ScreenX = 0.5f;
    }

    /// <summary>Lives on the Unity camera: each frame it gives the camera the live virtual camera's lens, blending when the live one changes.</summary>
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition { m_Time = 2f };

        private CinemachineVirtualCameraBase _live;
        private float _blendLeft, _blendFromFov;

        public bool IsBlending { get { return _blendLeft > 0f; } }

        private void LateUpdate()
        {
            CinemachineVirtualCameraBase live = FindObjectsOfType<CinemachineVirtualCameraBase>().Where(c => c.enabled)
                .OrderByDescending(c => c.m_Priority).ThenByDescending(c => c._activatedAt).FirstOrDefault();
            Camera cam = GetComponent<Camera>();
            if (live != _live)
            {
                _blendLeft = _live != null && live != null ? m_DefaultBlend.m_Time : 0f;
                _blendFromFov = cam != null ? cam.fieldOfView : 0f;
                _live = live;
            }
            else
            {
                _blendLeft = Mathf.Max(0f, _blendLeft - Time.deltaTime);
            }
            if (cam != null && live is CinemachineVirtualCamera vcam)
            {
                float t = m_DefaultBlend.m_Time > 0f ? 1f - _blendLeft / m_DefaultBlend.m_Time : 1f;
                cam.fieldOfView = Mathf.Lerp(_blendFromFov, vcam.m_Lens.FieldOfView, t);
            }
        }
    }
}
