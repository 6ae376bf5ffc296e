// Stand-in for iTween (tweening package): plain moves, punches and shakes run by a small component on the object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind { Move, Punch, Shake }

    private static readonly List<iTween> running = new List<iTween>();

    [NonSerialized] private bool live;
    [NonSerialized] private Kind kind;
    [NonSerialized] private Vector3 from;
    [NonSerialized] private Vector3 value;
    [NonSerialized] private float time;
    [NonSerialized] private float elapsed;

    /// <summary>Moves the object's position to the target over the time; a new move replaces the object's running move.</summary>
    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Run(target, Kind.Move, position, time);
    }

    /// <summary>Punches the local scale by the amount; it ends at the scale it began with.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Run(target, Kind.Punch, amount, time);
    }

    /// <summary>Shakes the position by the amount; it ends at the position it began at.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Run(target, Kind.Shake, amount, time);
    }

    /// <summary>Stops the object's running tweens: moves stay where they are, punches and shakes go back to where they began.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.live)
            {
                tween.Finish(tween.kind != Kind.Move);
            }
        }
    }

    private static void Run(GameObject target, Kind kind, Vector3 value, float time)
    {
        iTween tween = null;
        foreach (iTween other in target.GetComponents<iTween>())
        {
            if (other.live && other.kind == kind)
            {
                tween = other;
            }
        }
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
            tween.live = true;
            tween.kind = kind;
            tween.from = kind == Kind.Punch ? target.transform.localScale : target.transform.position;
            running.Add(tween);
        }
        else if (kind == Kind.Move)
        {
            tween.from = target.transform.position;
        }
        tween.value = value;
        tween.time = time;
        tween.elapsed = 0f;
        if (time <= 0f)
        {
            tween.Finish(true);
        }
    }

    void Update()
    {
        if (!live)
        {
            Destroy(this);
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            Finish(true);
            return;
        }
        float p = elapsed / time;
        float wave = (float)Math.Sin(p * Math.PI * (kind == Kind.Punch ? 4 : 10)) * (1f - p);
        switch (kind)
        {
            case Kind.Move:
                transform.position = Vector3.Lerp(from, value, p);
                break;
            case Kind.Punch:
                transform.localScale = from + value * wave;
                break;
            case Kind.Shake:
                transform.position = from + value * wave;
                break;
        }
    }

    private void Finish(bool toEnd)
    {
        if (toEnd)
        {
            if (kind == Kind.Move)
            {
                transform.position = value;
            }
            else if (kind == Kind.Punch)
            {
                transform.localScale = from;
            }
            else
            {
                transform.position = from;
            }
        }
        live = false;
        running.RemoveAll(t => ReferenceEquals(t, this));
        Destroy(this);
    }

    void OnDestroy()
    {
        running.RemoveAll(t => ReferenceEquals(t, this));
    }
}
