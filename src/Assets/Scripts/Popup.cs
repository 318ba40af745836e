using System;
using DG.Tweening;
using UnityEngine;

// Base of every popup: it pops in when shown, and a button closes it before running its callback.
public class Popup : MonoBehaviour
{
    Tween showTween;
    bool closed;

    protected virtual void OnEnable()
    {
        transform.localScale = Vector3.one * 0.9f;
        showTween = transform.DOScale(Vector3.one, 0.15f);
    }

    protected virtual void OnDisable()
    {
        if (showTween != null)
        {
            showTween.Kill(true);
            showTween = null;
        }
    }

    protected void Wire(tk2dUIItem button, Action onClick)
    {
        button.OnClick += onClick;
    }

    // Dismisses this popup, then runs the callback (once: a second tap does nothing).
    protected void Close(Action callback)
    {
        if (closed)
        {
            return;
        }
        closed = true;
        PopupManager popupManager = Singleton<PopupManager>.Instance;
        popupManager.DismissPopup();
        if (popupManager.mCurrentPopup == this)
        {
            popupManager.mCurrentPopup = null;   //destroyed at the end of the frame: a popup the callback shows must not queue behind it
        }
        if (callback != null)
        {
            callback();
        }
    }
}
