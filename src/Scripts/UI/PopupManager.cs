/*
 * Shows one popup at a time. Each Show method wraps creation of its prefab in a closure and passes
 * it to ShowOrQueue, which runs it at once when no popup is current and queues it otherwise.
 * DismissPopup destroys the current popup, turns off the blocker and fade sprite, resets the popup
 * type and starts the next queued closure, so popups appear in request order. mCurrentPopup is the
 * shared state that both decides queueing and feeds BlockBoardActions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
    public bool menuPopup;
    public Popup mCurrentPopup;   //Only allowed 1 popup at a time.
    /// <summary>
    /// Set as each popup is shown; only UseOrSettle is acted on, through DismissablePopup.
    /// </summary>
    public PopupType mCurrentPopupType;   //Only allowed 1 popup at a time.
    /// <summary>
    /// Closures waiting for the current popup to be dismissed, run first in, first out.
    /// </summary>
    public Queue<Action> mPopupsQueue = new Queue<Action>();
    public BoxCollider popupBlocker;
    public tk2dBaseSprite fadeSprite;

    void Start()
    {
        // Blocker starts off; DismissPopup turns it off again.
        popupBlocker.enabled = false;   
    }

    public void ClearQueue()
    {
        mPopupsQueue.Clear();
    }

    public void ShowPopupThreeButtons(string mainString, string buttonOneText, Action buttonOneCallback, string buttonTwoText, Action buttonTwoCallback, string buttonThreeText, Action buttonThreeCallback, string prefabName = "PopupThreeButtons", PopupThreeButtons.PopupThreeButtonsSetup setupCallback = null) {
        // Creation is deferred in a closure, so a queued popup is built only when its turn comes,
        // using the arguments captured now.
        Action showPopup = () =>
        {
            PopupThreeButtons popup = Helpers.CreateInstance<PopupThreeButtons>(prefabName, this.transform);
            popup.Init(mainString, buttonOneText, buttonOneCallback, buttonTwoText, buttonTwoCallback, buttonThreeText, buttonThreeCallback, setupCallback);
            mCurrentPopup = popup;
            mCurrentPopupType = PopupType.None;
        };
        ShowOrQueue(showPopup);
    }

    public void ShowPopupTwoButtons(string mainString, string buttonOneText, Action buttonOneCallback, string buttonTwoText, Action buttonTwoCallback, string prefabName = "PopupTwoButtons")
    {
        Action showPopup = () =>
        {
            PopupTwoButtons popup = Helpers.CreateInstance<PopupTwoButtons>(prefabName, this.transform);
            popup.Init(mainString, buttonOneText, buttonOneCallback, buttonTwoText, buttonTwoCallback);
            mCurrentPopup = popup;
            mCurrentPopupType = PopupType.None;

            // Popups whose text contains this phrase are tagged UseOrSettle, which makes
            // DismissablePopup return true while they are current.
            if (mainString.Contains("Use ability or settle"))
            {
                mCurrentPopupType = PopupType.UseOrSettle;
            }
        };

        ShowOrQueue(showPopup);
    }

    public void ShowTutorialPopup(string mainText, bool continueButton, Vector3 startPos = new Vector3(), string prefabName = "PopupTutorial")
    {
        Action showPopup = () =>
        {
            PopupTutorial popup = Helpers.CreateInstance<PopupTutorial>(prefabName, this.transform);
            popup.Init(mainText, continueButton, startPos);

            mCurrentPopup = popup;
            mCurrentPopupType = PopupType.None;
        };
        ShowOrQueue(showPopup);
    }

    public void ShowPopupOneButton(string mainText, Action buttonOneCallback=null, Sprite spriteToShow=null, Color spriteColor=new Color())
    {
        string prefabName = "PopupOneButton";
        Action showPopup = () =>
        {
            PopupOneButton popup = Helpers.CreateInstance<PopupOneButton>(prefabName, this.transform);
            popup.Init(buttonOneCallback, mainText, spriteToShow, spriteColor);
            mCurrentPopup = popup;
            mCurrentPopupType = PopupType.None;
        };

        ShowOrQueue(showPopup);
    }

    /// <summary>
    /// The choice rests only on mCurrentPopup; each show closure sets it, so later requests queue
    /// until DismissPopup clears it.
    /// </summary>
    public void ShowOrQueue(Action showPopup)
    {
        if (mCurrentPopup == null)
        {
            showPopup();
        }
        else
        {
            mPopupsQueue.Enqueue(showPopup);
        }
    }

    public void DismissPopup()
    {
        mCurrentPopupType = PopupType.None;
        menuPopup = false;
        if (popupBlocker != null) {
            popupBlocker.enabled = false;
        }
        if (mCurrentPopup != null)
        {
            // Destroying and clearing happen only when a popup exists, so the click sound plays
            // only for a real dismissal.
            Destroy(mCurrentPopup.gameObject);
            mCurrentPopup = null;
            Singleton<SoundManager>.Instance.PlaySound("ClickHigh");
        }

        if (Singleton<RankManager>.HasPrivateInstance() && Singleton<RankManager>.Instance.rankBarObject != null) {
            Singleton<RankManager>.Instance.rankBarObject.SetActive(false);
        }
        if (mPopupsQueue.Count > 0)
        {
            // One queued popup is started per dismissal, after the current one is cleared.
            this.CallAction(mPopupsQueue.Dequeue());
        }
        if (this.fadeSprite != null) {
            fadeSprite.gameObject.SetActive(false);
        }
    }

    internal bool IsShowingPopup()
    {
        return mCurrentPopup != null;
    }

    /// <summary>
    /// Checks run in order: a hidden tutorial popup before the MoveToWaterWorld step blocks; a
    /// popup whose tutorial step has no continue button lets board actions through; an open rules
    /// page blocks; any other popup blocks.
    /// </summary>
    public bool BlockBoardActions()
    {
        if (Singleton<Game>.Instance.IsTutorialMode() && IsShowingPopup() && 
            !mCurrentPopup.gameObject.activeSelf && 
            Singleton<TutorialManager>.Instance.TutorialBefore(SpecialTutorialStep.MoveToWaterWorld))
        {
            return true;
        }

        if (mCurrentPopup != null &&
            !TutorialManager.GetTutorialStepContinueButton(TutorialManager.currentTutorialStep))   
        {
            return false;
        }
            
        if (Singleton<Game>.Instance.currentRulesPage != null)
        {
            return true;
        }
            
        if (IsShowingPopup())
        {
            return true;
        }
        return false;
    }

    public void ShowChooseTwoCardsPopup(string mainString, CardType cardOneType, CardType cardTwoType)
    {
        Action showPopup = () =>
        {
            PopupTwoCardChoices popup = Helpers.CreateInstance<PopupTwoCardChoices>("PopupTwoCardChoices", this.transform);
            popup.Init(mainString, cardOneType, cardTwoType);
            mCurrentPopup = popup;

            // Turns the fade on behind the card choice, and DismissPopup turns it off;
            // mCurrentPopupType is left as it was.
            fadeSprite.gameObject.SetActive(true);
        };

        ShowOrQueue(showPopup);
    }

    internal void ShowFadeSprite()
    {
        this.CallActionDelayed(() => fadeSprite.gameObject.SetActive(true));
    }

    public void ShowPopupGoalChoices(Goal goalOne, Goal goalTwo, string prefabName = "PopupGoals")
    {
        Action showPopup = () =>
        {
            PopupGoals popup = Helpers.CreateInstance<PopupGoals>(prefabName, this.transform);
            popup.Init(goalOne, goalTwo);
            mCurrentPopup = popup;
        };

        ShowOrQueue(showPopup);
    }

    internal bool DismissablePopup()
    {
        if (mCurrentPopupType == PopupType.UseOrSettle)
        {
            return true;
        }
        return false;
    }

    public void ShowPopupQuests(int prevQuestNumber)
    {
        string prefabName = "PopupQuests";

        Action showPopup = () =>
        {
            // Unity's null comparison is true for a destroyed manager, so a closure run after
            // destruction does nothing.
            if (this == null) {
                return;
            }
            PopupQuests popup = Helpers.CreateInstance<PopupQuests>(prefabName, this.transform);
            popup.Init(prevQuestNumber);
            mCurrentPopup = popup;
            mCurrentPopupType = PopupType.None;
        };

        ShowOrQueue(showPopup);
    }

    void OnDestroy()
    {
        // Dropping queued closures keeps them from running once the manager is destroyed.
        this.ClearQueue();
    }
}
