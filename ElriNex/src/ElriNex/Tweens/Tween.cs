/*
 * Interpolates one float from a start to a target over a duration. Calling Update once per frame
 * drives it, and each call returns the change since the last call. Start sets the range, easing,
 * delay and completion callback. Timing reads Time.time, so a pause shifts startTime forward by
 * the paused span. Tweens built with pauseDepend true join one static list, which PauseAll and
 * ContinueAll walk and nothing removes from. The callback runs one Update after the target is
 * reached.
 */
using UnityEngine;
using System.Collections.Generic;


namespace ElriNex.Tweens
{
public class Tween
{
    float fromValue, changeValue;

    /// <summary>
    /// Arguments follow Update's call: elapsed time, start value, total change and duration. The
    /// result is the value at that time.
    /// </summary>
    public delegate float Ease(float t, float b, float c, float d);
    Ease ease;
    System.Action onComplete;

    float startTime, playedTime;
    float time;

    float pauseTime;

    public float prevValue, currentValue;
    public float deltaValue;

    /// <summary>
    /// With pauseDepend false the tween stays out of the static list, so PauseAll and ContinueAll
    /// never reach it.
    /// </summary>
    public Tween(bool pauseDepend = true)
    {
        fromValue = 0f;

        startTime = playedTime = time = 0f;

        started = finished = false;
        prevValue = currentValue = changeValue = 0f;

        if (pauseDepend)
        {
            AddTween(this);
        }
    }

    public bool playing
    {
        get
        {
            return (started && !finished);
        }
    }

    public float progress
    {
        get
        {
            return (currentValue - fromValue) / changeValue;
        }
    }

    public void Start(float fromValue, float destValue, float time, EaseType ease, float delay = 0f, System.Action onComplete = null)
    {
        Start(fromValue, destValue, time, EaseTypes.GetEase(ease), delay, onComplete);
    }

    public void Start(float fromValue, float destValue, float time, Ease ease, float delay = 0f, System.Action onComplete = null)
    {
        this.ease = ease;
        this.onComplete = onComplete;
        this.fromValue = fromValue;
        changeValue = destValue - fromValue;

        if (delay < 0f)
        {
            delay = 0f;
        }
        // A positive delay keeps playedTime negative in Update until it passes. A negative delay
        // is first clamped to zero.
        startTime = Time.time + delay;
        playedTime = 0f;
        this.time = time;

        prevValue = currentValue = fromValue;
        deltaValue = 0f;

        started = true;
        finished = false;
        callOnComplete = false;

    }

    /// <summary>
    /// Clearing started makes playing false and makes Update return 0 until Start runs again. The
    /// callback does not run.
    /// </summary>
    public void Stop()
    {
        started = false;
        finished = false;
    }

    public bool started = false;
    public bool finished = false;
    public bool paused = false;

    bool callOnComplete;

    /// <summary>
    /// Returns 0 when stopped, delayed, paused or on the callback frame. Otherwise it returns the
    /// step from the previous value.
    /// </summary>
    public float Update()
    {
        if (!started || finished || paused)
            return 0f;

        playedTime = Time.time - startTime;

        if (playedTime < 0f) // еще не началось
            return 0f;

        //если нужно вызвать OnComplete
        if (callOnComplete)
        {
            finished = true;
            callOnComplete = false;

            if (onComplete != null)
                onComplete();

            return 0f;
        }

        //Fine. process...
        prevValue = currentValue;

        // Past the duration the value snaps to the exact target, so from 2 with a change of 3 it
        // ends at exactly 5.
        if (playedTime > time)
        {// это крайний случай
            playedTime = time;
            callOnComplete = true;
            currentValue = fromValue + changeValue;
            //вызов колбэка перенесен на след. кадр, чтоб запомнить новое значение
        }
        else
        {
            currentValue = ease(playedTime, fromValue, changeValue, time);
        }

        deltaValue = (currentValue - prevValue);

        return deltaValue;
    }

    /// <summary>
    /// Continue adds the paused span to startTime: paused at 5 s and resumed at 7 s, a start of 4 s
    /// becomes 6 s.
    /// </summary>
    void Pause()
    {
        paused = true;
        pauseTime = Time.time;

    }
    void Continue()
    {
        paused = false;
        startTime += Time.time - pauseTime;
    }

    public static void PauseAll()
    {
        if (tweens == null) return;

        foreach (Tween t in tweens)
            t.Pause();
    }

    public static void ContinueAll()
    {
        if (tweens == null) return;

        foreach (Tween t in tweens)
            t.Continue();
    }

    static void AddTween(Tween t)
    {
        if (tweens == null)
            tweens = new List<Tween>();

        tweens.Add(t);
    }


    static List<Tween> tweens;
}
}
