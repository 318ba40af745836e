using System;
using DG.Tweening;
using UnityEngine;

// Base of every popup: it pops in when shown, and a button closes it before running its callback.
public class Popup : MonoBehaviour
{
    Tween showTween;

    protected virtual void OnEnable()
    {
        transform.localScale = Vector3.one * 0.9f;
        showTween = transform.DOScale(Vector3.one, 0.15f);
    }

    protected virtual void OnDisable()
    {
        // Completing the tween on disable leaves the scale at one, even when the popup closes mid
        // pop-in.
        showTween.Kill(true);
    }

    protected void Close(Action callback)
    {
        Singleton<PopupManager>.Instance.DismissPopup();
        if (callback != null)
        {
            callback();
        }
    }
}
