// Stand-in for ProCamera2D (2D camera package): the components and members the scripts call, with nothing to draw.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public List<Transform> CameraTargets = new List<Transform>();

        public void AddCameraTarget(Transform target)
        {
            CameraTargets.Add(target);
        }

        public void RemoveCameraTarget(Transform target)
        {
            CameraTargets.Remove(target);
        }

        /// <summary>The stand-in never zooms, so there is no size to reset.</summary>
        public void ResetSize()
        {
        }
    }

    public class ProCamera2DPanAndZoom : MonoBehaviour
    {
        public bool AllowZoom = true;
        public bool AllowPan = true;

        public ProCamera2D ProCamera2D
        {
            get { return GetComponent<ProCamera2D>(); }
        }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float TopBoundary;
        public float BottomBoundary;
        public float LeftBoundary;
        public float RightBoundary;
    }

    /// <summary>Play raises OnCinematicStarted, and after Duration seconds of scaled time OnCinematicFinished.</summary>
    public class ProCamera2DCinematics : MonoBehaviour
    {
        public float Duration = 2f;
        public UnityEvent OnCinematicStarted = new UnityEvent();
        public UnityEvent OnCinematicFinished = new UnityEvent();

        [NonSerialized] private bool playing;
        [NonSerialized] private float elapsed;

        public void Play()
        {
            if (playing)
            {
                return;
            }
            playing = true;
            elapsed = 0f;
            OnCinematicStarted.Invoke();
        }

        void Update()
        {
            if (!playing)
            {
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed >= Duration)
            {
                playing = false;
                OnCinematicFinished.Invoke();
            }
        }
    }

    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        /// <summary>Nothing to draw in the stand-in.</summary>
        public void TransitionEnter()
        {
        }
    }
}
