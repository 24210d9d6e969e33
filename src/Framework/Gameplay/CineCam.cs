/*
 * Moves and turns a camera to frame one or more targets using named shots. A shot is stored under
 * a name, then SetShot selects it together with its targets, either at once or after a delay. Each
 * LateUpdate places the camera at the shot's polar offset from the targets' average position,
 * damped over the smoothing time. It then turns the camera to look at that average plus the shot's
 * target offset. With no targets set, the camera is left where it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Utils;

namespace Framework.Gameplay
{
    /// <summary>
    /// A camera that frames a target from named shots: each shot places the camera around the target
    /// (polar coordinates) looking at the target plus an offset. A new shot is reached over a smoothing
    /// time; zero moves the camera at once.
    /// </summary>
    public class CineCam : OptimizedGameObject
    {
        [System.Serializable]
        public struct Shot
        {
            public Vector3 targetOffset;
            public PolarCoords position;
            public float fieldOfView;
        }

        public Vector2 viewOffset;

        private Dictionary<string, Shot> shots = new Dictionary<string, Shot>();
        private Shot current;
        private GameObject[] targets = new GameObject[0];
        private float smoothTime;
        private Vector3 velocity;
        private Camera _CachedCamera;

        public Camera CachedCamera
        {
            get
            {
                if (_CachedCamera == null)
                    _CachedCamera = GetComponentInChildren<Camera>();
                return _CachedCamera;
            }
        }

        public GameObject Target
        {
            // Returns only the first target, while framing uses all of them.
            get { return targets.Length > 0 ? targets[0] : null; }
        }

        public Shot this[string name]
        {
            // Throws for an unknown name, unlike SetShot, which only logs a warning.
            get { return shots[name]; }
            set { shots[name] = value; }
        }

        public void AddShot(string name, Vector3 targetOffset, PolarCoords position, float fieldOfView)
        {
            shots[name] = new Shot { targetOffset = targetOffset, position = position, fieldOfView = fieldOfView };
        }

        public void SetShot(string name, GameObject target, float smoothTime)
        {
            SetShot(name, new[] { target }, 0, smoothTime);
        }

        public void SetShot(string name, GameObject target, float delay, float smoothTime)
        {
            SetShot(name, new[] { target }, delay, smoothTime);
        }

        /// <summary>
        /// Frames the middle of the targets, after a delay in seconds.
        /// </summary>
        public void SetShot(string name, GameObject[] targets, float delay, float smoothTime)
        {
            if (!shots.ContainsKey(name))
            {
                Debug.LogWarning("CineCam has no shot " + name);
                return;
            }
            // On an inactive object the delay is dropped and the shot applies at once, since a
            // coroutine cannot start there. The name is checked again when the delayed call runs.
            if (delay > 0 && isActiveAndEnabled)
            {
                StartCoroutine(SetShotLater(name, targets, delay, smoothTime));
                return;
            }
            current = shots[name];
            // The caller's array is kept, not copied, so later changes to it move the camera.
            this.targets = targets;
            this.smoothTime = smoothTime;
            // A zero or negative smoothing time snaps the camera to its goal here, and LateUpdate
            // then sets it to the goal every frame.
            if (smoothTime <= 0)
                CachedTransform.position = Goal();
            LookAtTarget();
        }

        private IEnumerator SetShotLater(string name, GameObject[] targets, float delay, float smoothTime)
        {
            yield return new WaitForSeconds(delay);
            SetShot(name, targets, 0, smoothTime);
        }

        private Vector3 Centre()
        {
            Vector3 sum = Vector3.zero;
            int count = 0;
            foreach (GameObject target in targets)
                if (target != null)
                {
                    sum += target.transform.position;
                    count++;
                }
            // Averages the targets that are neither null nor destroyed: targets at (0,0,0) and
            // (2,0,4) give (1,0,2).
            return count > 0 ? sum * (1f / count) : CachedTransform.position;
        }

        private Vector3 Goal()
        {
            PolarCoords p = current.position;
            return Centre() + Vector3Extensions.FromSpherical(p.radius, p.angle, p.elevation);
        }

        private void LookAtTarget()
        {
            Vector3 focus = Centre() + current.targetOffset;
            // LookAt needs a direction, so it is skipped when the focus is the camera's own
            // position.
            if (focus != CachedTransform.position)
                CachedTransform.LookAt(focus);
        }

        private void LateUpdate()
        {
            if (targets.Length == 0)
                return;
            CachedTransform.position = smoothTime > 0
                ? Vector3.SmoothDamp(CachedTransform.position, Goal(), ref velocity, smoothTime)
                : Goal();
            LookAtTarget();
        }
    }
}
