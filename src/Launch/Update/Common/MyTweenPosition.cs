/*
 * Moves a GameObject's local position linearly from a start to an end point over a duration,
 * ticked by MyTween.Update. Create registers the tween and computes a constant speed. OnUpdate
 * accumulates elapsed time, snaps to the end once the duration is reached, and runs the callback
 * once.
 */
using System;
using UnityEngine;

namespace Launch.Update.Common
{
    public class MyTweenPosition : MyTween
    {

        private GameObject _targetGO;
        private Vector3 _startPos;
        private Vector3 _endPos;
        private float _duration;
        private float _deltaTime;
        private Vector3 _speed;
        public Action Callback;

        public GameObject TargetGO
        {
            get { return _targetGO; }
            set { _targetGO = value; }
        }

        public Vector3 StartPos
        {
            get { return _startPos; }
            set { _startPos = value; }
        }

        public Vector3 EndPos
        {
            get { return _endPos; }
            set { _endPos = value;} 
        }

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public float DeltaTime
        {
            get { return _deltaTime; }
            set { _deltaTime = value; }
        }

        public Vector3 Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public static MyTweenPosition Create(GameObject go, Vector3 endPos, float duration, Action action = null)
        {
            // Starts from the object's current local position.
            return Create(go, go.transform.localPosition, endPos, duration, action);
        }

        public static MyTweenPosition Create(GameObject go, Vector3 startPos, Vector3 endPos, float duration, Action action = null)
        {
            var script = new MyTweenPosition();
            Add(script);
            script.TargetGO = go;
            script.EndPos = endPos;
            script.StartPos = startPos;
            // Non-positive durations become 0.01 s so the speed division never divides by zero.
            // Such a tween usually finishes on its first tick.
            script.Duration = duration <= 0 ? 0.01f : duration;
            script.Enable = true;
            script.Callback = action;
            Vector3 dis = endPos - startPos;
            // Example: (0,0,0) to (10,0,0) over 2 s gives a speed of (5,0,0) per second.
            script.Speed = dis / script.Duration;
            script.DeltaTime = 0;
            return script;
        }

 
        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Enable == false)
                return;

            if (Enable)
            {
                DeltaTime += Time.deltaTime;
                // A long frame can place the object past EndPos here, but the check below snaps it
                // back within the same call.
                TargetGO.transform.localPosition = StartPos + Speed * DeltaTime;
            }

            if (DeltaTime >= Duration)
            {
                // Once disabled, the next MyTween.Update pass removes this tween from the list.
                Enable = false;
                DeltaTime = 0;
                TargetGO.transform.localPosition = EndPos;
                if (Callback != null)
                    Callback();
                // Cleared so the callback can't fire twice.
                Callback = null;
            }
           
        }
    }
}
