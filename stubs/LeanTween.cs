// Stand-in for LeanTween (LeanTween, LTDescr, LeanTweenExt): tweens on the frame clock, ticked after each frame's updates.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal bool hasTarget, isCall, done;
    internal float time, delay, passed;
    internal int loops;
    internal Func<Func<float, float>> start;
    internal Func<float, float> apply;
    internal Func<float, float> ease = t => t;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setRepeat(int n) { loops = n; return this; }
    public LTDescr setLoopClamp() { if (loops == 0) loops = -1; return this; }
    public LTDescr setEaseOutQuart() { ease = t => 1 - Pow(1 - t, 4); return this; }
    public LTDescr setEaseInOutSine() { ease = t => -0.5f * ((float)Math.Cos(Math.PI * t) - 1); return this; }
    public LTDescr setEaseInOutExpo() { ease = t => t <= 0 ? 0 : t < 0.5f ? 0.5f * Pow(2, 20 * t - 10) : 1 - 0.5f * Pow(2, 10 - 20 * t); return this; }
    public LTDescr setEaseInBack() { ease = t => t * t * (2.70158f * t - 1.70158f); return this; }
    public LTDescr setEaseOutBack() { ease = t => { float u = t - 1; return u * u * (2.70158f * u + 1.70158f) + 1; }; return this; }

    static float Pow(float a, float b) => (float)Math.Pow(a, b);
}

public static class LeanTween
{
    const float Eps = 1e-4f;
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        UnityHost.AfterUpdate += Tick;
        UnityHost.Resetting += cancelAll;
    }

    static void Tick()
    {
        float dt = Time.deltaTime;
        foreach (var d in tweens.ToArray())
        {
            if (!d.done) try { Step(d, dt); } catch (Exception e) { UnityHost.Report(e); }
        }
    }

    static void Step(LTDescr d, float dt)
    {
        if (d.hasTarget && d.target == null) { Remove(d); return; }
        d.passed += dt;
        float p = d.passed - d.delay;
        if (p < -Eps) return;
        if (d.apply == null && d.start != null) d.apply = d.start();
        float t = d.time <= 0 || p >= d.time - Eps ? 1 : Math.Max(0, p / d.time);
        float v = t >= 1 ? 1 : d.ease(t);
        if (d.apply != null) v = d.apply(v);
        d.onUpdate?.Invoke(v);
        if (t < 1) return;
        if (d.loops == 0 || d.loops == 1)
        {
            Remove(d);
            d.onComplete?.Invoke();
        }
        else
        {
            if (d.loops > 1) d.loops--;
            d.passed = d.delay + Math.Max(0, p - d.time);
            if (d.isCall) d.onComplete?.Invoke();
        }
    }

    static void Remove(LTDescr d) { d.done = true; tweens.Remove(d); }

    static LTDescr Add(GameObject go, float time, Func<Func<float, float>> start)
    {
        var d = new LTDescr { target = go, hasTarget = !ReferenceEquals(go, null), time = time, start = start };
        tweens.Add(d);
        return d;
    }

    static Vector3 Lerp(Vector3 a, Vector3 b, float r) => a * (1 - r) + b * r;
    static float Lerp(float a, float b, float r) => a * (1 - r) + b * r;
    static float ZAngle(Transform t) => t.localRotation.eulerAngles.z;
    static void SetZ(Transform t, float z) => t.localRotation = Quaternion.Euler(0, 0, z);

    public static void cancel(GameObject go)
    {
        foreach (var d in tweens.FindAll(x => x.hasTarget && ReferenceEquals(x.target, go))) Remove(d);
    }

    public static void cancelAll()
    {
        foreach (var d in tweens) d.done = true;
        tweens.Clear();
    }

    public static LTDescr delayedCall(float delay, Action callback) => delayedCall(null, delay, callback);

    public static LTDescr delayedCall(GameObject go, float delay, Action callback)
    {
        var d = Add(go, delay, null);
        d.isCall = true;
        d.onComplete = callback;
        return d;
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        var d = Add(go, time, () => r => Lerp(from, to, r));
        d.onUpdate = callback;
        return d;
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        var t = go.transform; var from = t.localScale;
        return r => { t.localScale = Lerp(from, to, r); return r; };
    });

    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        var t = go.transform; var from = t.position;
        return r => { t.position = Lerp(from, to, r); return r; };
    });

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        var t = go.transform; var from = t.localPosition;
        return r => { t.localPosition = Lerp(from, to, r); return r; };
    });

    public static LTDescr moveLocalX(GameObject go, float to, float time) => Add(go, time, () =>
    {
        var t = go.transform; float from = t.localPosition.x;
        return r => { var p = t.localPosition; p.x = Lerp(from, to, r); t.localPosition = p; return r; };
    });

    public static LTDescr moveLocalY(GameObject go, float to, float time) => Add(go, time, () =>
    {
        var t = go.transform; float from = t.localPosition.y;
        return r => { var p = t.localPosition; p.y = Lerp(from, to, r); t.localPosition = p; return r; };
    });

    // Catmull-Rom through pts[1..n-2]; the first and last points only shape the ends.
    public static LTDescr moveSpline(GameObject go, Vector3[] pts, float time) => Add(go, time, () =>
    {
        var t = go.transform; int segs = pts.Length - 3;
        return r =>
        {
            int i = Math.Min(segs - 1, (int)(r * segs));
            float u = r * segs - i;
            Vector3 p0 = pts[i], p1 = pts[i + 1], p2 = pts[i + 2], p3 = pts[i + 3];
            t.position = r >= 1 ? p2 : (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * (u * u) + (p1 * 3 - p0 - p2 * 3 + p3) * (u * u * u)) * 0.5f;
            return r;
        };
    });

    public static LTDescr rotateZ(GameObject go, float to, float time) => Add(go, time, () =>
    {
        var t = go.transform; float from = ZAngle(t);
        float by = ((to - from) % 360 + 540) % 360 - 180;
        return r => { SetZ(t, from + by * r); return r; };
    });

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time) => Add(go, time, () =>
    {
        var t = go.transform; float from = ZAngle(t);
        // This stub turns only about Z, by axis.z times add, and ignores the axis's x and y.
        // LeanTween rotates around the whole given axis.
        return r => { SetZ(t, from + axis.z * add * r); return r; };
    });
}

public static class LeanTweenExt
{
    public static LTDescr LeanMove(this Transform t, Vector3 to, float time) => LeanTween.move(t.gameObject, to, time);
    public static LTDescr LeanMoveLocal(this GameObject go, Vector3 to, float time) => LeanTween.moveLocal(go, to, time);
    public static LTDescr LeanMoveLocalY(this GameObject go, float to, float time) => LeanTween.moveLocalY(go, to, time);
    public static LTDescr LeanScale(this GameObject go, Vector3 to, float time) => LeanTween.scale(go, to, time);
    public static LTDescr LeanScale(this Transform t, Vector3 to, float time) => LeanTween.scale(t.gameObject, to, time);
    public static LTDescr LeanRotateZ(this GameObject go, float to, float time) => LeanTween.rotateZ(go, to, time);
    public static LTDescr LeanRotateAroundLocal(this GameObject go, Vector3 axis, float add, float time) => LeanTween.rotateAround(go, axis, add, time);
}
