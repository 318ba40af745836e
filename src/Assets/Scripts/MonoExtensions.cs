/*
 * Extension helpers for GameObjects, MonoBehaviours and Transforms. They destroy an object, run an
 * action later through a coroutine on a given behaviour, and change one axis of a local position.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoExtensions
{
    public static void DestroySelf(this GameObject gameObject)
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    // No delay: the action runs next frame.
    public static void CallActionDelayed(this MonoBehaviour behaviour, Action action, float delay = 0f)
    {
        // The coroutine belongs to this behaviour, so disabling or destroying the behaviour before
        // the delay ends means the action never runs.
        behaviour.StartCoroutine(CallAfter(action, delay));
    }

    static IEnumerator CallAfter(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public static void CallAction(this MonoBehaviour behaviour, Action action)
    {
        action();
    }

    public static void SetLocalPositionX(this Transform transform, float x)
    {
        // localPosition returns a struct copy, so the axis is set on a local variable and then
        // written back.
        Vector3 position = transform.localPosition;
        position.x = x;
        transform.localPosition = position;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }
}
