using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class TutorialManager : Singleton<TutorialManager> 
{
	/// <summary>
	/// Static, so it outlives scene reloads. StartTutorial resets it.
	/// </summary>
	public static int currentTutorialStep = 0;
	private bool tutorialStepDone;
	private float tutorialCheckTimer;
	private bool showTutorialStepNumber;
	private int startTutorialAt = 1;
	public List<TutorialArrow> tutorialArrows = new List<TutorialArrow>();
	
	private bool halfStepDone;
	private CardObject hoverCardAtStep;
	
	void Update()
	{
		// Step completion is polled about once a second rather than every frame.
		tutorialCheckTimer += Time.deltaTime;
		if (tutorialCheckTimer > 1) 
		{ 
			tutorialCheckTimer = 0; CheckTutorialStepDone();
		}
	}
	
	public void ContinueClicked()
	{
		ShowNextTutorialPopup();
	}
	
	public void StartTutorial(GameMode gameMode)
	{
		int skipTo = 0;
		if (gameMode == GameMode.Tutorial)
			skipTo = startTutorialAt;
		
		Singleton<Game>.Instance.xpButton.gameObject.SetActive(false);
		Singleton<Game>.Instance.helpButton.gameObject.SetActive(false);
		Singleton<Game>.Instance.mainCamera.orthographicSize = 725;
		Singleton<Game>.Instance.mainCamera.transform.position = new Vector3(45,275,-10);
		// Set one below the target step, because ShowNextTutorialPopup increments before showing.
		// With startTutorialAt at 1 this is 0, and the first popup is step 1.
		currentTutorialStep = skipTo - 1;
		ShowNextTutorialPopup();
	}
	
	public void ShowNextTutorialPopup()
	{
		// Arrows from the previous step or half step are destroyed before the counter moves.
		Helpers.ClearAndDestroyList(tutorialArrows);
		
		currentTutorialStep++;
		// Step texts run from 1 to 38. Going past 38 ends the tutorial and reloads the scene
		// instead of showing a popup, so this limit must match GetTutorialStepText.
		if (currentTutorialStep > 38)
		{
			NextTutorialButtonClicked(); return;
		}
		// The delayed action reads currentTutorialStep when it runs, not when it was scheduled.
		this.CallActionDelayed(() =>
		{
			SetupTutorialStep(currentTutorialStep);
			string stepText = Card.AddIcons( GetTutorialStepText(currentTutorialStep) );
			
			if (showTutorialStepNumber)
			{
				stepText += "\n\n                                    " + currentTutorialStep.ToString();
			}
			
			Singleton<PopupManager>.Instance.ShowTutorialPopup(stepText, GetTutorialStepContinueButton(currentTutorialStep), GetTutorialStepPos(currentTutorialStep), "PopupTutorial");
			tutorialStepDone = false;
			
			Debug.Log(string.Format("Showing tutorial step Popup {0}", currentTutorialStep));
			// Checks at once, so a step whose goal already holds advances without waiting up to a
			// second for Update.
			CheckTutorialStepDone();
		}, 0.3f);
		
	}
	
	public static string GetTutorialStepText(int step)
	{
		switch (step)
		{
			case 1: return "*Colonization Instructional Module Initialized*\n\nWelcome back Caretaker! I am COM-78, an AI designed to help you remember your colonization training.";
			case 2: return "You have been awakened from cryo-sleep because your colonization vessel has located a potentially habitable solar system.";
			case 3: return "In case the mild amnestic effects of cryo hibernation have not fully worn off, allow me to remind you that our mission is to demonstrate the long term viability of this system to sustain human life.";
			// AddIcons must expand {D} before string.Format runs, because Format throws
			// FormatException on a brace token that is not a numbered item. Any Format-based step
			// text with icon tokens needs the same order.
			case 4: return string.Format(Card.AddIcons("We're going to do that by providing \nhabitats {D}  for {0} colonists. We refer to this process colloquially as 'settling'."), Singleton<Game>.Instance.playerScoreGoal);
			case 5: return "We have a few resources on the ship to help get started. For example, we have some hydrogen {H} , which is burned to move our colonists around in short range transports.";
			case 6: return "Give it a shot! Tap on your colonist on the colony ship and then tap the nearby planet 'Novalis' to move there (spending one {H}).";
			case 7: return "Well done. When you move to a sector that has unexplored sectors adjacent to it, you get to explore one of them! Tap the indicated sector to explore it.";
			case 8: return "Looks like we've discoverd a Rock World! Rock Worlds are an excellent source of hydrogen {H} (to continue moving and exploring), and metal {M} , which is used for building!";
			case 9: return "Move your colonist onto the Rock World so we can harvest some resources!";
			case 10: return "The Rock World has two abilities, but in our case the first one (beside the {P} : ) will be used because the Rock World currently has one colonist on it.";
			case 11: return "Tap the Rock World to select your colonist, then tap it again to activate the first Rock World ability and gain {M} {H} (1 metal and 1 hydrogen).";
			case 12: return "Nice work! I've awakened a couple more colonists from cryosleep. Now that we have 2 {M}, we can use one of the colonists to build some habitats on Novalis.";
			case 13: return "Move a colonist to Novalis, then activate it (tap on Novalis to select it, then tap again) to spend 2 {M} and build three habitats {D}. \n\n(You will get to explore after you move).";
			case 14: return "Construction complete! Now we can settle the other colonist by moving them onto Novalis and activating it again.";
			case 15: return "You're well on your way! All of your colonists are now exhausted but will be ready to go next turn.";
			case 16: return "When you end your turn, however, you need to pay one oxygen {O} per colonist you have on the board (settled colonists don't count). Each exposed colonist that isn't provided oxygen will suffocate!";
			case 17: return "In this case however, we have just enough {O} to provide for our 2 remaining colonists!";
			case 18: return "Fortunately for us, Novalis also has Production ability (gain one colonist {P}  and draw a card {C} ) that will trigger when we end the turn.";
			case 19: return "So go ahead and tap End Turn to pay 2 {O} for your 2 colonists (refreshing them) and trigger Novalis' production ability.";
			case 20: return "Welcome to Round 2! Unfortunately Central Command has limited resources to provide to colony ships it has sent out, and we are but one of many.";
			case 21: return string.Format("Therefore, we have only {0} rounds to prove that this system is particularly promising as a settlement location. If we cannot, we will truly be alone.", Singleton<Game>.Instance.finalRound);
			case 22: return "*Loading Motivation Module*\n\nLet's choose to see these admittedly strict mission parameters as inspiration! With clever planning and a little luck, I'm sure we can avoid succumbing to the harsh void of endless space.";
			case 23: return "Anyway! We have drawn a card! Cards represent plans for things you can build to improve our colony. Each card indicates what type of sector it needs to be built in here.";
			case 24: return "While we do have several options for Non-Gas worlds that we can build this settlement in, we currenly lack the {O} and {M}  to do so. We also require {O} to sustain our colonists for the next turn. I suggest we harvest the nearby Water World.";
			case 25: return "The top ability for the Water World is to draw a card {C} . However, we want to use the bottom ability 2{H}{O} , so move two colonists onto the Water World space.";
			case 26: return "IMPORTANT: The ability that will be used when you activate a card is based on the number of colonists currently on that card. It doesn't matter whether they are ready or not.";
			case 27: return "This means that you could potentially use the {P}{P} :  ability of the Water World, and then move the remaining colonist off of the world to do something else.";
			case 28: return "NOTE: If there are more colonists on a planet than the bottommost ability on the card, it will still be the one used. (i.e if you have 3 colonists on the Water World, each activation will yield 2{H}{O} ) (Two hydrogen and one Oxygen)";
			case 29: return "Anyway! Enough chatter! Activate the Water World twice!";
			case 30: return "Excellent, now all we need to do is activate our colonist on the Rock World to gain the necessary {M} .";
			case 31: return "Great, now place the Military Settlement where you wish! (Tap on the Military Settlement card and then a Non-Gas World.";
			case 32: return "Oh dear, I suppose this is why I'm the AI and you're the Caretaker. We've spent too much oxygen, and now when we end the turn we're going to lose some colonists.";
			case 33: return "Oh well, nothing for it. Fortunately this is just a simulation. Hit End Turn.";
			case 34: return "Not much left to learn! One handy trick is that you can discard cards from your hand to gain the resource indicated under them. Simply tap and hold the card to do so.";
			case 35: return "Another useful technique is to tap on sector cards on the board to see them closer. Give it a try!";
			case 36: return "Just one more thing before you can start colonizing for real. We've picked up some hostile signals coming from the outer sectors. I've marked them with {A} .";
			case 37: return "Before you explore those sectors, you're going to need to make sure that you have enough Military power {A} to protect the colonists. Your Military Settlement currently provides 2 {A}. Your total is indicated in the top right of the screen.";
			case 38: return "Okay you're ready to go! I'm sure you'll make Central Command proud (and save us all from certain doom). Good luck, Caretaker!";
			default: return string.Format("TutorialManager.GetTutorialStepText for {0} not defined", step);
		}
	}	
	
	/// <summary>
	/// Steps returning false hide the Continue button and advance only when IsTutorialStepDone
	/// reports their goal met. Every step listed here needs a case there, or it never ends.
	/// </summary>
	public static bool GetTutorialStepContinueButton(int step)
	{
		if (step == 6) return false;
		if (step == 7) return false;
		if (step == 9) return false;
		if (step == 11) return false;
		if (step == 13) return false;
		if (step == 14) return false;
		if (step == 19) return false;
		if (step == 25) return false;
		if (step == 29) return false;
		if (step == 30) return false;
		if (step == 31) return false;
		if (step == 33) return false;
		if (step == 34) return false;
		if (step == 35) return false;
		return true;
	}
	
	public static bool GetTutorialStepUndo(int step)
	{
		if (step == 8) return true;
		return false;
	}
	
	static Vector3 TOP_RIGHT = new Vector3(2059, 1298);
	static Vector3 BOTTOM_RIGHT = new Vector3(2059, 793);
	static Vector3 TOP_LEFT = new Vector3(1083, 1298);
	static Vector3 BOTTOM_LEFT = new Vector3(1083, 793);
	
	/// <summary>
	/// The End Turn steps 19 and 33 put the popup bottom left; all other steps put it bottom right.
	/// </summary>
	public static Vector3 GetTutorialStepPos(int step)
	{
		switch (step)
		{
			case 19:
			case 33:
				return BOTTOM_LEFT;
			default:
				return BOTTOM_RIGHT;
		}
	}
	
	public void SpawnTutorialArrow(Transform pointedObject, ArrowDirection dir = ArrowDirection.Up, bool uiArrow = true, float arrowDistance = 0, float leftRightOffset = 0)
	{
		// Tracked in tutorialArrows so the next step or half step destroys it.
		TutorialArrow arrow = Helpers.CreateInstance<TutorialArrow>("TutorialArrow", pointedObject, false);
		arrow.Init(pointedObject, dir, arrowDistance, uiArrow, leftRightOffset);
		tutorialArrows.Add(arrow);
	}
	
	public void CheckTutorialStepDone()
	{
		if (tutorialStepDone) return;
		if (!InTutorial()) return;
		if (QuickSaveManager.loading) return;
		
		// Only action steps are polled here; steps with a Continue button advance through
		// ContinueClicked.
		if (!GetTutorialStepContinueButton(currentTutorialStep))
		{
			if (Singleton<PopupManager>.Instance.mCurrentPopup != null)
			{
				CheckHalfStep();
				// Advancing also requires the tutorial popup to be the one showing, so any other
				// popup on top delays the step.
				if (IsTutorialStepDone() && Singleton<PopupManager>.Instance.IsShowingPopup() && Singleton<PopupManager>.Instance.mCurrentPopup is PopupTutorial)
				{
					// tutorialStepDone is set before the popup is dismissed and stays true until
					// the next popup's delayed setup clears it. This keeps the one-second poll
					// from advancing a second step during the 0.3 second gap.
					tutorialStepDone = true;
					Singleton<PopupManager>.Instance.DismissPopup();
					ShowNextTutorialPopup();
					return;
				}
				else
				{
					HandleMistakes();
				}
			}
		}
	}

	public void TutorialMoveDone()
	{
		if (Singleton<PopupManager>.Instance.mCurrentPopup != null)
		{
			PopupTutorial tPopup = Singleton<PopupManager>.Instance.mCurrentPopup.GetComponent<PopupTutorial>();
			// Only step 8 offers an undo after a move.
			if (tPopup != null && GetTutorialStepUndo(currentTutorialStep))
			{
				tPopup.undoButton.gameObject.SetActive(true);
			}
		}
	}

	private bool IsTutorialStepDone()
	{
		switch (currentTutorialStep)
		{
			case 6: return Singleton<Board>.Instance.GetCell(3, 2).hasPlayerUnit;
			case 7: return Singleton<Board>.Instance.GetCell(2, 2).GetCardType() != CardType.None;
			case 9: return Singleton<Board>.Instance.GetCell(2, 2).hasPlayerUnit && Singleton<Game>.Instance.inputState == InputState.Playing;
			// Activating exhausts the colonist, so the step is done when no ready unit is left on
			// the Rock World cell.
			case 11: return !Singleton<Board>.Instance.GetCell(2, 2).HasReadyUnit();
			case 13: return Singleton<Board>.Instance.GetCell(3, 2).GetCardType() == CardType.Novalis2;
			case 14: return Singleton<Board>.Instance.GetCell(3, 2).numSettled >= 1;
			// Waits until the end-turn transition has finished: round 2 reached, the drawn card in
			// hand, round-over text gone and input back to Playing. The hand check also guarantees
			// the handCardObjects[0] used by steps 23 and 24.
			case 19: return Singleton<Game>.Instance.currentRound == 2 && Singleton<CardManager>.Instance.handCardObjects.Count >= 1 && Singleton<Game>.Instance.roundOverText == null && Singleton<Game>.Instance.inputState == InputState.Playing;
			case 29: return Singleton<Player>.Instance.NumResource(ResourceType.Oxygen) >= 2;
			case 30: return Singleton<Player>.Instance.NumResource(ResourceType.Metal) >= 1;
			case 31: return Singleton<Board>.Instance.AllCells().Any(x => x.GetCardType() == CardType.MilitarySettlement);
			// Likewise for the second End Turn: round 3, a card in hand and the End Turn button
			// shown again. This keeps handCardObjects[0] valid for step 34.
			case 33: return Singleton<Game>.Instance.currentRound >= 3 && Singleton<CardManager>.Instance.handCardObjects.Count >= 1 && Singleton<Game>.Instance.endTurnButtonUp.transform.parent.gameObject.activeSelf;
			// Done once the hand is empty and no card is being cast.
			case 34: return Singleton<CardManager>.Instance.hand.Count < 1 && Singleton<CardManager>.Instance.castingCardType == CardType.None;
			// Compares against the card recorded in SetupTutorialStep. If none was shown then, any
			// card appearing completes the step.
			case 35: return Singleton<Game>.Instance.hoverCardContainer.GetComponentInChildren<CardObject>() != hoverCardAtStep;
			// First throws InvalidOperationException when the board has no Water World, so one
			// must exist by this step. Only ready units are counted.
			case 25: return Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).NumReadyUnits() >= 2 && (Singleton<Game>.Instance.inputState == InputState.Playing || Singleton<Game>.Instance.inputState == InputState.UnitSelected);
		}
		// Continue-button steps fall through to false, and they are never polled.
		return false;
	}
	
	/// <summary>
	/// Runs at most once per step, since SetupTutorialStep resets halfStepDone. It swaps the arrows
	/// for the second half of a two-part action.
	/// </summary>
	private void CheckHalfStep()
	{
		if (halfStepDone) 
			return;
		
		switch (currentTutorialStep)
		{
			case 9:
				if (Singleton<Board>.Instance.GetCell(2, 2).hasPlayerUnit)
				{
					Helpers.ClearAndDestroyList(tutorialArrows);
					SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(1, 2).transform, ArrowDirection.Right, false, 8);
					halfStepDone = true;
				}
				break;
			case 13:
				if (Singleton<Game>.Instance.inputState == InputState.Playing && Singleton<Board>.Instance.GetCell(3, 2).HasReadyUnit())
				{
					Helpers.ClearAndDestroyList(tutorialArrows);
					SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
					halfStepDone = true;
				}
				break;
			case 14:
				if (Singleton<Game>.Instance.inputState == InputState.Playing && Singleton<Board>.Instance.GetCell(3, 2).HasReadyUnit())
				{
					Helpers.ClearAndDestroyList(tutorialArrows);
					SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8);
					halfStepDone = true;
				}
				break;
			// During the suffocation choice, every cell holding a player unit gets an arrow.
			case 33:
				if (Singleton<Game>.Instance.inputState == InputState.Suffocating)
				{
					Helpers.ClearAndDestroyList(tutorialArrows);
					foreach (RectCell cell in Singleton<Board>.Instance.AllCells())
					{
						if (cell.hasPlayerUnit)
							SpawnTutorialArrow(cell.transform, ArrowDirection.Down, false, 8);
					}
					Singleton<Game>.Instance.ShowReminderText("Choose a colonist to suffocate.", 20);
					halfStepDone = true;
				}
				break;
		}
	}
	
	private void HandleMistakes()
	{
		if (tutorialStepDone)
			return;

		switch (currentTutorialStep)
		{
			case 3:
			case 6:
			
			break;
		}
	}
	
	/// <summary>
	/// The parameter shadows the field but carries the same value. Resetting halfStepDone here lets
	/// CheckHalfStep fire again for the new step.
	/// </summary>
	private void SetupTutorialStep(int currentTutorialStep)
	{
		halfStepDone = false;
		switch (currentTutorialStep)
		{
			case 4: SpawnTutorialArrow(Singleton<Game>.Instance.playerScoreText.transform, ArrowDirection.Right, true, 10); break;
			// The texts of steps 5, 12 and 16 pair resourceTypeDisplays index 0 with hydrogen, 1
			// with oxygen and 2 with metal.
			case 5: SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[0].transform, ArrowDirection.Right, true, 6); break;
			case 6: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 8);
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8); 
				break;
			}
			case 7: SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 0); break;
			case 8: 
			{
				SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[0].transform, ArrowDirection.Up, true, 2.5f); 
				SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[2].transform, ArrowDirection.Up, true, 2.5f); 
				break;
			}
			case 9: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8); 
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 8); 
				break;
			}
			case 10: SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(2, 2).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 1); break;
			case 11: SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 8); break;
			case 12: 
			{
				// Adds the two colonists the step 12 text says were awakened.
				Singleton<Board>.Instance.GetCenterCell().SpawnColonists(2, true, false); //Hard code for tutorial
				Singleton<Game>.Instance.GoToState(InputState.Playing);
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 0); 
				SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[2].transform, ArrowDirection.Right, true, 6); 
				break;
			}
			case 13:
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 8);
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 2.5f);
				break;
			}
			case 14: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCenterCell().transform, ArrowDirection.Down, false, 8);
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8); 
				break;
			}
			case 15: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 0, 1.2f);
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 0, 1.2f); 
				break;
			}
			case 16: SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[1].transform, ArrowDirection.Up, true, 4); break;
			case 17: SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[1].transform, ArrowDirection.Up, true, 4); break;
			case 18: 
			{
				// Putting MilitarySettlement on top of the deck makes it the card Novalis'
				// production draws at the step 19 end turn. Steps 23, 24 and 31 rely on that card.
				Singleton<CardManager>.Instance.playerDeck.Insert(0, CardType.MilitarySettlement); //Hard code for tutorial
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).cardObject.passiveText.transform, ArrowDirection.Right, false, 4.5f, 1.3f);
				break;
			}
			case 19:
			case 33:
				SpawnTutorialArrow(Singleton<Game>.Instance.endTurnButtonUp.transform.parent, ArrowDirection.Down, true, 5.5f, -4); break;
			case 20: SpawnTutorialArrow(Singleton<Game>.Instance.roundText.transform, ArrowDirection.Up, true, 3); break;
			case 21: SpawnTutorialArrow(Singleton<Game>.Instance.roundText.transform, ArrowDirection.Up, true, 3); break;
			case 23: 
			{
				// Index 0 exists because step 19 completes only with at least one hand card.
				SpawnTutorialArrow(Singleton<CardManager>.Instance.handCardObjects[0].placementText.transform, ArrowDirection.Right, true, 5, -0.5f);
				break;
			}
			case 24: 
			{
				foreach (RectCell cell in Singleton<Board>.Instance.AllCells())
				{
					if (Card.GetBuildableCardTypes(CardType.MilitarySettlement).Contains(cell.GetCardType()))
						SpawnTutorialArrow(cell.transform, ArrowDirection.Down, false, 8);
				}
				SpawnTutorialArrow(Singleton<CardManager>.Instance.handCardObjects[0].costText.transform, ArrowDirection.Right, true, 5, -0.5f);
				break;
			}
			case 25: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8); 
				SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).transform, ArrowDirection.Down, false, 8); 
				break;
			}
			case 26: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 1); 
				SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 4); 
				break;
			}
			case 27: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 1); 
				SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).cardObject.placementText.transform, ArrowDirection.Right, false, 6, 4); 
				break;
			}
			case 29: {SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).transform, ArrowDirection.Down, false, 8); break;}
			case 30: 
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.GetCell(2, 2).transform, ArrowDirection.Down, false, 0, 1.2f); 
				break;
			}
			case 31:  {if (Singleton<CardManager>.Instance.handCardObjects.Count > 0) SpawnTutorialArrow(Singleton<CardManager>.Instance.handCardObjects[0].transform, ArrowDirection.Down, true, 8); break;}
			case 32: 
			{
				// Metropolis on top becomes the card drawn at the step 33 end turn, which is the
				// hand card step 34 points at.
				Singleton<CardManager>.Instance.playerDeck.Insert(0, CardType.Metropolis); //Hard code for tutorial
				SpawnTutorialArrow(Singleton<Player>.Instance.resourceTypeDisplays[1].transform, ArrowDirection.Up, true, 4); 
				break;
			}
			case 34: SpawnTutorialArrow(Singleton<CardManager>.Instance.handCardObjects[0].discardResourceSprite.transform, ArrowDirection.Right, true, 2.5f); break;
			// Records the hover card shown now; step 35 completes when it changes.
			case 35: hoverCardAtStep = Singleton<Game>.Instance.hoverCardContainer.GetComponentInChildren<CardObject>(); break;
			case 36: 
			{
				foreach (RectCell cell in Singleton<Board>.Instance.AllCells())
				{
					if (cell.militaryBlock > 1)
					{
						SpawnTutorialArrow(cell.transform, ArrowDirection.Down, false, 3); 
						// Last() is the arrow just spawned; disabling its mover keeps it still.
						tutorialArrows.Last().mover.enabled = false;
					}
				}
				break;
			}
			case 37:
			{
				SpawnTutorialArrow(Singleton<Board>.Instance.AllCells().First(x => x.GetCardType() == CardType.MilitarySettlement).transform, ArrowDirection.Down, false, -1);
				SpawnTutorialArrow(Singleton<Game>.Instance.militaryTotalSprite.transform, ArrowDirection.Right, true, 3);
				break;
			}
		}
	}
	
	private void NextTutorialButtonClicked()
	{
		// Only the real tutorial switches the mode to Ranked, so the reloaded "game" scene starts
		// a ranked game.
		if (Game.gameMode == GameMode.Tutorial)
		{
			AchievementManager.CheckAchivement(Achievement.FinishTutorials);
			SaveManager.SetBool("NewRankReached", true);
			Game.gameMode = GameMode.Ranked;
		}
		Application.LoadLevel("game");
	}

	internal static bool InTutorial()
	{
		return Game.gameMode == GameMode.Tutorial;
	}

	public bool TutorialBefore(SpecialTutorialStep step)
	{
		if (!InTutorial())
			return false;

		// Steps 21 and 47 never count as before any special step.
		if (currentTutorialStep == 21 || currentTutorialStep == 47)
			return false;
		
		return currentTutorialStep < (int)step;
	}	

	internal bool IsSpecialStep(SpecialTutorialStep step)
	{
		if (!InTutorial())
			return false;
		
		return currentTutorialStep == (int)step;
	}
}
