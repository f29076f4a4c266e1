// Stand-in for GoKit's Go, GoTweenConfig, GoTween, AbstractGoTween and the positionTo extension: position / local-position tweens on a Transform, stepped each frame by a hidden runner's Update with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractGoTween
{
    public float duration { get; protected set; }
    public float elapsed { get; protected set; }

    // Advances the tween; false once it is finished or its target is gone.
    internal abstract bool Tick(float deltaTime);
}

public class GoTween : AbstractGoTween
{
    readonly Transform _target;
    readonly GoTweenConfig _config;
    readonly Vector3 _start;
    readonly Vector3 _end;

    internal GoTween(Transform target, float duration, GoTweenConfig config)
    {
        _target = target;
        _config = config;
        this.duration = duration;
        _start = config.isLocal ? target.localPosition : target.position;
        _end = config.isRelative ? _start + config.endPosition : config.endPosition;
    }

    internal override bool Tick(float deltaTime)
    {
        if (_target == null)
            return false;
        elapsed = Mathf.Min(elapsed + deltaTime, duration);
        float t = duration > 0f ? elapsed / duration : 1f;
        float eased = _config.easeCurve != null ? _config.easeCurve.Evaluate(t) : t;
        Vector3 value = Vector3.LerpUnclamped(_start, _end, eased);
        if (_config.isLocal)
            _target.localPosition = value;
        else
            _target.position = value;
        if (t < 1f)
            return true;
        if (_config.onCompleteHandler != null)
            _config.onCompleteHandler(this);
        return false;
    }
}

public class GoTweenConfig
{
    internal Action<AbstractGoTween> onCompleteHandler;
    internal AnimationCurve easeCurve;
    internal Vector3 endPosition;
    internal bool isLocal;
    internal bool isRelative;

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        onCompleteHandler = onComplete;
        return this;
    }

    public GoTweenConfig setEaseCurve(AnimationCurve easeCurve)
    {
        this.easeCurve = easeCurve;
        return this;
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        endPosition = endValue;
        isLocal = true;
        this.isRelative = isRelative;
        return this;
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        endPosition = endValue;
        isLocal = false;
        this.isRelative = isRelative;
        return this;
    }
}

public static class Go
{
    static readonly List<AbstractGoTween> _tweens = new List<AbstractGoTween>();
    static GoRunner _runner;

    /// <summary>
    /// Only a Transform target is accepted, and only its position or local position is moved here;
    /// GoKit itself tweens named properties of any object.
    /// </summary>
    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween((Transform)target, duration, config);
        if (_runner == null)
        {
            _tweens.Clear();
            GameObject go = new GameObject("GoKit");
            UnityEngine.Object.DontDestroyOnLoad(go);
            _runner = go.AddComponent<GoRunner>();
        }
        _tweens.Add(tween);
        return tween;
    }

    internal static void Tick(float deltaTime)
    {
        for (int i = 0; i < _tweens.Count; i++)
        {
            if (!_tweens[i].Tick(deltaTime))
            {
                _tweens.RemoveAt(i);
                i--;
            }
        }
    }
}

public static class GoKitTweenExtensions
{
    public static GoTween positionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
    {
        return Go.to(self, duration, new GoTweenConfig().position(endValue, isRelative));
    }
}

sealed class GoRunner : MonoBehaviour
{
    /// <summary>
    /// Tweens always advance in Update by Time.deltaTime here, while GoKit also lets a tween run in
    /// LateUpdate, FixedUpdate or unscaled time.
    /// </summary>
    void Update()
    {
        Go.Tick(Time.deltaTime);
    }
}
