using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Delayed and deferred calls for code that is not a MonoBehaviour. Everything runs from the
/// Update of a hidden "[TimerUtil]" object, created on first use and kept across scene loads, so
/// nothing has to tick it. Timeouts count real time (Time.realtimeSinceStartup), so they still
/// fire while a pausing panel holds timeScale at 0.
/// </summary>
public class TimerUtil : MonoBehaviour
{
    public delegate void Callback();

    class TimeOut
    {
        public int id;
        public float time;
        public float fireTime;
        // Fires left; a negative count repeats until RemoveTimeOut.
        public int repeat;
        public Callback callback;
        public Callback onFinish;
        public bool removed;
    }

    class FramesAction
    {
        public int frame;
        public Callback action;
    }

    class SpecialAction
    {
        public Callback action;
        public BoolRetCallback canRun;
    }

    static TimerUtil _inst;
    // Ids start at 1 and are never reused, so a stale id cannot remove a newer timer.
    static int soleTimerId = 1;

    List<TimeOut> listTimeOut = new List<TimeOut>();
    List<FramesAction> listFramesAction = new List<FramesAction>();
    Queue<SpecialAction> queueSpecialAction = new Queue<SpecialAction>();

    static TimerUtil Instance
    {
        get
        {
            if (_inst == null)
            {
                GameObject gameObject = new GameObject("[TimerUtil]");
                DontDestroyOnLoad(gameObject);
                _inst = gameObject.AddComponent<TimerUtil>();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Calls callback once time seconds have passed, then again every time seconds until it has
    /// fired repeat times; a negative repeat goes on until RemoveTimeOut. onFinish follows the
    /// last firing. A timeout fires at most once a frame. Returns the id for RemoveTimeOut,
    /// always above 0.
    /// </summary>
    public static int SetTimeOut(float time, Callback callback, int repeat = 1, Callback onFinish = null)
    {
        TimeOut timeOut = new TimeOut();
        timeOut.id = soleTimerId++;
        timeOut.time = time;
        timeOut.fireTime = Time.realtimeSinceStartup + time;
        timeOut.repeat = repeat;
        timeOut.callback = callback;
        timeOut.onFinish = onFinish;
        Instance.listTimeOut.Add(timeOut);
        return timeOut.id;
    }

    /// <summary>
    /// Stops a timeout, also from inside its own callback. An unknown or finished id is ignored.
    /// onFinish is not called.
    /// </summary>
    public static void RemoveTimeOut(int id)
    {
        if (_inst == null)
            return;

        List<TimeOut> list = _inst.listTimeOut;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == id)
            {
                list[i].removed = true;
                list.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Calls action frames frames later: with 1, in the next frame.
    /// </summary>
    public static void AddFramesAction(Callback action, int frames = 1)
    {
        FramesAction framesAction = new FramesAction();
        framesAction.frame = Time.frameCount + frames;
        framesAction.action = action;
        Instance.listFramesAction.Add(framesAction);
    }

    /// <summary>
    /// Queues action behind the earlier special actions. One queued action runs a frame, the
    /// oldest, and only in a frame where its canRun answers true (null counts as true); until
    /// then it and everything queued after it wait. Spreads heavy work over frames.
    /// </summary>
    public static void AddSpecialAction(Callback action, BoolRetCallback canRun)
    {
        SpecialAction specialAction = new SpecialAction();
        specialAction.action = action;
        specialAction.canRun = canRun;
        Instance.queueSpecialAction.Enqueue(specialAction);
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;

        // A copy, because callbacks add and remove timeouts.
        TimeOut[] timeOuts = listTimeOut.ToArray();
        for (int i = 0; i < timeOuts.Length; i++)
        {
            TimeOut timeOut = timeOuts[i];
            if (timeOut.removed || now < timeOut.fireTime)
                continue;

            if (timeOut.repeat > 0)
                timeOut.repeat--;
            bool last = timeOut.repeat == 0;
            // Taken off before the call, so a callback that throws does not fire again.
            if (last)
            {
                timeOut.removed = true;
                listTimeOut.Remove(timeOut);
            }
            else
            {
                timeOut.fireTime = now + timeOut.time;
            }

            timeOut.callback();
            if (last && timeOut.onFinish != null)
                timeOut.onFinish();
        }

        FramesAction[] framesActions = listFramesAction.ToArray();
        for (int i = 0; i < framesActions.Length; i++)
        {
            if (Time.frameCount < framesActions[i].frame)
                continue;

            listFramesAction.Remove(framesActions[i]);
            framesActions[i].action();
        }

        if (queueSpecialAction.Count > 0)
        {
            SpecialAction specialAction = queueSpecialAction.Peek();
            if (specialAction.canRun == null || specialAction.canRun())
            {
                queueSpecialAction.Dequeue();
                specialAction.action();
            }
        }
    }
}
