// Stand-in for the LeanTween tweening library: scale, scaleX, move and value tweens that move their
// value from where it is to the target over their time, frame by frame, with linear or
// easeOutElastic easing, on scaled time or, with setUseEstimatedTime(true), unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only linear and easeOutElastic exist in this stub, while the LeanTween library's LeanTweenType
/// offers many more curves; Eased treats every type but easeOutElastic as linear.
/// </summary>
public enum LeanTweenType { linear, easeOutElastic }

public class LTDescr
{
    internal GameObject target;
    internal float time, elapsed;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal LeanTweenType ease;
    internal bool estimated;

    public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
    public LTDescr setOnComplete(Action action) { onComplete = action; return this; }
    public LTDescr setOnUpdate(Action<float> action) { onUpdate = action; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { estimated = useEstimatedTime; return this; }

    internal float Eased(float t)
    {
        if (ease != LeanTweenType.easeOutElastic || t <= 0f || t >= 1f) return t;
        const float period = 0.3f;
        return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period) + 1);
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var d = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    static LTDescr Vector(GameObject go, float time, Vector3 from, Vector3 to, Action<Vector3> set) =>
        Add(go, time, t => set(from + (to - from) * t));

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, time, gameObject.transform.localScale, to, v => gameObject.transform.localScale = v);

    public static LTDescr scaleX(GameObject gameObject, float to, float time)
    {
        float from = gameObject.transform.localScale.x;
        return Add(gameObject, time, t => { var s = gameObject.transform.localScale; s.x = from + (to - from) * t; gameObject.transform.localScale = s; });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) =>
        Vector(gameObject, time, gameObject.transform.position, to, v => gameObject.transform.position = v);

    public static LTDescr value(float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(null, time, t => d.onUpdate?.Invoke(from + (to - from) * t));
        return d;
    }

    internal static void Step()
    {
        foreach (var d in tweens.ToArray())
        {
            if (!(d.target is null) && d.target.destroyed) { tweens.Remove(d); continue; }
            d.elapsed += d.estimated ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = d.time <= 0 ? 1f : Mathf.Clamp01(d.elapsed / d.time);
            d.apply(d.Eased(t));
            if (t >= 1f)
            {
                tweens.Remove(d);
                d.onComplete?.Invoke();
            }
        }
    }
}
