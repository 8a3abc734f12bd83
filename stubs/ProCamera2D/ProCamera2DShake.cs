// Stand-in for Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake (ProCamera2D): a decaying back-and-forth offset that ProCamera2D adds to the camera while a shake runs.
using System;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        /// <summary>Called when a shake ends, by running out or by StopShaking.</summary>
        public Action OnShakeCompleted;

        /// <summary>The holder the camera is shaken in; kept as set.</summary>
        public Transform _shakeParent;

        private bool shaking;
        private float elapsed;
        private float duration;
        private Vector2 strength;
        private int vibrato;
        private float randomness;
        private float angle;
        private int swing;
        private bool ignoreTimeScale;

        internal Vector3 CurrentOffset { get; private set; }

        /// <summary>
        /// The rotation and smoothness arguments are ignored here, so only the position shakes,
        /// with no smoothing. ProCamera2D's shake also turns the camera by rotation and smooths its
        /// moves by smoothness.
        /// </summary>
        public void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default(Vector3), float smoothness = 0.1f, bool ignoreTimeScale = false)
        {
            this.duration = duration;
            this.strength = strength;
            this.vibrato = Mathf.Max(1, vibrato);
            this.randomness = randomness;
            this.ignoreTimeScale = ignoreTimeScale;
            angle = initialAngle >= 0f ? initialAngle : UnityEngine.Random.Range(0f, 360f);
            swing = 0;
            elapsed = 0f;
            shaking = true;
            UpdateOffset();
        }

        public void StopShaking()
        {
            if (!shaking)
            {
                return;
            }
            End();
        }

        private void Update()
        {
            if (!shaking)
            {
                return;
            }
            elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed >= duration)
            {
                End();
                return;
            }
            UpdateOffset();
        }

        private void UpdateOffset()
        {
            float progress = duration > 0f ? elapsed / duration : 1f;
            int s = Mathf.FloorToInt(progress * vibrato);
            while (swing < s)
            {
                swing++;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness) * 180f;
            }
            float decay = 1f - progress;
            float rad = angle * (MathF.PI / 180f);
            CurrentOffset = new Vector3(MathF.Cos(rad) * strength.x * decay, MathF.Sin(rad) * strength.y * decay, 0f);
        }

        private void End()
        {
            shaking = false;
            CurrentOffset = Vector3.zero;
            if (OnShakeCompleted != null)
            {
                OnShakeCompleted();
            }
        }
    }
}
