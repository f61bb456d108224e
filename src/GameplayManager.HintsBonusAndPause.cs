using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public partial class GameplayManager : MonoBehaviour 
{										
	//Function to refresh lsit of offered objects after one is found
	public void RefreshInterfaceOfferedHiddenObjects (ObjectProperties foundObjectProperties)
	{
		// Any remaining object means the found object's slot is refilled with the head of
		// remainingHiddenObjectsList; otherwise the slot is animated away.
		if (remainingHiddenObjectsList.Count > 0) 
		{
			// Slots are matched to the found object by what they display, so the compared field
			// must be the same one that filled the slot in that mode: translation text in 0, 1 and
			// 5, sprite in 2 and 3, anagram or translation in 4, atlas offset in 6.
			switch(gameMode)
			{
				case 0:

					//If there are any remaining hidden objects to offer to the player, just rewrite the offered text in the object from interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						// Matching is by text equality, so two objects with the same translation
						// would both match; the break makes only the first slot change.
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList[0].translation);
							break;
						}
					}

				break;
				case 1:

					//If there are any remaining hidden objects to offer to the player, just rewrite the offered text in the object from interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList[0].translation);
							break;
						}
					}

				break;
				case 2:

				//If there are any remaining hidden objects to offer to the player, just rewrite the offered image in the object from interface
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
				{
					// Sprites are compared by reference, so the interface slot must hold the very
					// sprite asset set on the object.
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) 
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshImageGraphics(remainingHiddenObjectsList[0].objectSprite);
						break;
					}
				}

				break;
				case 3:

				//If there are any remaining hidden objects to offer to the player, just rewrite the offered image in the object from interface
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) 
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshImageGraphics(remainingHiddenObjectsList[0].objectSprite);
						break;
					}
				}

				break;
				// In this mode a slot can show either the anagram or the translation, so both are
				// checked; either way the slot is refilled with the next anagram.
				case 4:

					//If there are any remaining hidden objects to offer to the player, just rewrite the offered object from interface
					//If found object is the hinted one. Disable hint and hint holder
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						//Find which active interface object holds the anagram that was found
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.anagram) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics(remainingHiddenObjectsList[0].anagram);

							//Check if there has beed any hint called and if the anagram found is the currently hinted one and reset the hinting player
							if (hintedObjectIndex != -1) 
							{
								// hintedObjectIndex is a position in currentHiddenObjects, -1
								// meaning no hint, so IndexOf must be taken before the found
								// object is moved out of that list.
								if (hintedObjectIndex == currentHiddenObjects.IndexOf (foundObjectProperties)) 
								{
									hintedObjectIndex = -1;
									// Putting the hint holder at x -2200 and rewinding its
									// animator to HintIdle clears the shown hint.
									LevelControler.Instance.hintHolder.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-2200, 0, 0);
									LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintIdle", 0, 0);
								}	
							}

							break;
						}

						//Find which active interface object holds the word that was found
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics(remainingHiddenObjectsList[0].anagram);

							//Check if there has beed any hint called and if the word found is the currently hinted one and reset the hinting player
							if (hintedObjectIndex != -1) 
							{
								if (hintedObjectIndex == currentHiddenObjects.IndexOf (foundObjectProperties)) 
								{
									hintedObjectIndex = -1;
									LevelControler.Instance.hintHolder.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-2200, 0, 0);
									LevelControler.Instance.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintIdle", 0, 0);
								}	
							}

							break;
						}
					}

				break;
				case 5:

				//If there are any remaining hidden objects to offer to the player, just rewrite the offered text in the object from interface
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList[0].translation);
						break;
					}
				}

				break;
			case 6:

				//If there are any remaining hidden objects to offer to the player, just rewrite the offered raw image in the object from interface
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
				{
					// This mode shows regions of one texture, so a slot is identified by the x and
					// y offset of its uvRect. The object's RawImage must sit at child path 0/0/0,
					// or GetChild throws.
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshRawImageGraphics (remainingHiddenObjectsList[0].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>());
							break;
						}
					}
				}

				break;
				default:
				break;
			}

		} else 
		{
			switch(gameMode)
			{
				case 0:

					//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}
					}

					break;
				case 1:

					//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}
					}

					break;
				case 2:

					//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}
					}

					break;
				case 3:

					//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}
					}

					break;
				case 4:

					//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.anagram) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}

						// A slot showing the translation departs only if the found object is the
						// hinted one; this check runs only when hintedObjectIndex is not -1, so
						// the list is never indexed with -1.
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							if (hintedObjectIndex != -1) 
							{
								if (foundObjectProperties == currentHiddenObjects [hintedObjectIndex]) 
								{
									LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
									break;
								}
							}
						}
					}

					break;
				case 5:

					//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}
					}

				break;
			case 6:

				//If there are no remaining hidden objects just play the HiddenObjectDepart animation to depart the object from the interface
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) 
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x) 
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y) 
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0);
							break;
						}
					}
				}

					break;
				default:
				break;
			}
		}
	}

	//Coroutine to play the HintButtonActive animation to notify that hint button is ready to be used; hintCountDownTime
	IEnumerator PLayHintButtonAnimation ()
	{
		// After a hintCountDownTime wait the button animation is played again as a reminder.
		yield return new WaitForSeconds (hintCountDownTime);

		LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
		SoundManager.Instance.Play_HintInactive();
	}

	//Coroutine to control hint progress charging
	IEnumerator HintProgressCoroutine()
	{
		// Each charge takes longer than the last: 6 seconds while hintValue is 0, 10 while it is
		// 1, and 15 after that. The last tier does not raise hintValue, so every later charge
		// stays at 15.
		if (hintValue == 0) 
		{
			// The loop also ends when gamePaused is set, so a pause freezes the fill where it is.
			// The check after the extra frame keeps a paused exit from marking the hint as ready.
			while (hintFillStartTime + 6 > Time.time && !gamePaused) 
			{
				// Fill rises linearly from the start time; for example, 3 seconds into a 6 second
				// charge gives 1 - 3/6 = 0.5.
				LevelControler.Instance.hintProgressImage.fillAmount = 1 - ((hintFillStartTime + 6) - Time.time) / 6;

				yield return new WaitForSeconds (Time.deltaTime);
			}

			yield return new WaitForSeconds (Time.deltaTime);

			if (!gamePaused) 
			{
				hintValue += 1;
				LevelControler.Instance.hintProgressImage.fillAmount = 1;
				hintReady = true;
				// As after a pause, the charge window now ends at time 0, so a later pause
				// sees the charge as finished.
				hintFillStartTime = -6;

				LevelControler.Instance.hintButtonIcon.color = Color.white;
				LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
				// Starting by name lets PauseGame and UnpauseGame stop this coroutine with
				// StopCoroutine and the same string.
				StartCoroutine ("PLayHintButtonAnimation");

				LevelControler.Instance.hintButton.enabled = true;
			}

		} else if (hintValue == 1) 
		{
			while (hintFillStartTime + 10 > Time.time && !gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1 - ((hintFillStartTime + 10) - Time.time) / 10;

				yield return new WaitForSeconds (Time.deltaTime);
			}

			yield return new WaitForSeconds (Time.deltaTime);

			if (!gamePaused) 
			{
				hintValue += 1;
				LevelControler.Instance.hintProgressImage.fillAmount = 1;
				hintReady = true;
				hintFillStartTime = -10;

				LevelControler.Instance.hintButtonIcon.color = Color.white;
				LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
				StartCoroutine ("PLayHintButtonAnimation");

				LevelControler.Instance.hintButton.enabled = true;
			}

		} else 
		{
			while (hintFillStartTime + 15 > Time.time && !gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1 - ((hintFillStartTime + 15) - Time.time) / 15;

				yield return new WaitForSeconds (Time.deltaTime);
			}

			yield return new WaitForSeconds (Time.deltaTime);

			if (!gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1;
				hintReady = true;
				hintFillStartTime = -15;

				LevelControler.Instance.hintButtonIcon.color = Color.white;
				LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
				StartCoroutine ("PLayHintButtonAnimation");

				LevelControler.Instance.hintButton.enabled = true;
			}
		}
	}

	//Coroutine to control hint progress charging after the game has been paused and unpaused
	IEnumerator HintProgressAfterPauseCoroutine()
	{
		if (hintValue == 0) 
		{
			// The timer restarts at resume time and runs only for the saved remainder. Dividing by
			// the full tier length makes the bar continue from its partial level; for example, 2
			// seconds left of 6 starts the fill at 1 - 2/6 = 0.67.
			hintFillStartTime = Time.time;

			while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time && !gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1 - ((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 6;

				yield return new WaitForSeconds (Time.deltaTime);
			}

			yield return new WaitForSeconds (Time.deltaTime);

			if (!gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1;
				hintTimeLeftWhenPaused = 0;
				// Setting the start time to minus the tier length places the end of the window at
				// time 0, so the pause code sees charging as finished. Zeroing the remainder keeps
				// UnpauseGame from starting this coroutine again.
				hintFillStartTime = -6;
				hintValue += 1;
				hintReady = true;

				LevelControler.Instance.hintButtonIcon.color = Color.white;
				LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
				StartCoroutine ("PLayHintButtonAnimation");

				LevelControler.Instance.hintButton.enabled = true;
			}

		} else if (hintValue == 1) 
		{
			hintFillStartTime = Time.time;

			while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time && !gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1 - ((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 10;

				yield return new WaitForSeconds (Time.deltaTime);
			}

			yield return new WaitForSeconds (Time.deltaTime);

			if (!gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1;
				hintTimeLeftWhenPaused = 0;
				hintFillStartTime = -10;
				hintValue += 1;
				hintReady = true;

				LevelControler.Instance.hintButtonIcon.color = Color.white;
				LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
				StartCoroutine ("PLayHintButtonAnimation");

				LevelControler.Instance.hintButton.enabled = true;
			}
		} else 
		{
			hintFillStartTime = Time.time;

			while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time && !gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1 - ((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 15;

				yield return new WaitForSeconds (Time.deltaTime);
			}

			yield return new WaitForSeconds (Time.deltaTime);

			if (!gamePaused) 
			{
				LevelControler.Instance.hintProgressImage.fillAmount = 1;
				hintTimeLeftWhenPaused = 0;
				hintFillStartTime = -15;
				hintReady = true;

				LevelControler.Instance.hintButtonIcon.color = Color.white;
				LevelControler.Instance.hintButtonAnimator.Play ("HintButtonActive", 0, 0);
				StartCoroutine ("PLayHintButtonAnimation");

				LevelControler.Instance.hintButton.enabled = true;
			}
		}
	}

	//Coroutine to record the progres bar for bonus
	IEnumerator BonusProgresBarCoroutine()
	{
		LevelControler.Instance.bonusPointsTimeBar.transform.GetChild (0).gameObject.SetActive (true);
		LevelControler.Instance.bonusPointsTimeBar.transform.GetChild (1).GetComponent<ParticleSystem> ().Play();

		// The bar shrinks from full width to 0 as the bonus window runs out, and stops early when
		// the game is paused.
		while (bonusTime + bonusTimerStartTime > Time.time && !gamePaused) 
		{
			// Below an aspect of 1.98 the full bar is 1450 wide, otherwise 1750. For example, 5 of
			// 10 seconds left on a narrow screen gives a minWidth of 0.5 * 1450 = 725.
			if (LevelControler.Instance.interfaceCamera.aspect < 1.98f) 
			{
				LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement> ().minWidth = (bonusTime + bonusTimerStartTime - Time.time) / bonusTime * 1450;
			} else 
			{
				LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement> ().minWidth = (bonusTime + bonusTimerStartTime - Time.time) / bonusTime * 1750;
			}

			yield return new WaitForSeconds (Time.deltaTime);
		}

		yield return new WaitForSeconds (Time.deltaTime);

		if (!gamePaused) 
		{
			LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement> ().minWidth = 0;
		}

		LevelControler.Instance.bonusPointsTimeBar.transform.GetChild (0).gameObject.SetActive (false);
		LevelControler.Instance.bonusPointsTimeBar.transform.GetChild (1).GetComponent<ParticleSystem> ().Stop();
	}


	//Coroutine to record the progres bar for bonus after the game has been paused and unpaused, continueing from where it left off, to record for remaining bonus time - bonusTimeLeftWhenPaused
	IEnumerator BonusProgresBarCoroutineAfterPause()
	{
		bonusTimerStartTime = Time.time;
		while (bonusTimeLeftWhenPaused + bonusTimerStartTime > Time.time && !gamePaused) 
		{

			if (LevelControler.Instance.interfaceCamera.aspect < 1.98f) 
			{
				// Width is still divided by the full bonusTime, so the bar continues at the length
				// it had when paused instead of jumping back to full.
				LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement> ().minWidth = (bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time) / bonusTime * 1450;
			} else 
			{
				LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement> ().minWidth = (bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time) / bonusTime * 1750;
			}

			yield return new WaitForSeconds (Time.deltaTime);
		}

		yield return new WaitForSeconds (Time.deltaTime);

		if (!gamePaused) 
		{
			LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement> ().minWidth = 0;
			LevelControler.Instance.bonusPointsTimeBar.transform.GetChild (0).gameObject.SetActive (false);
			LevelControler.Instance.bonusPointsTimeBar.transform.GetChild (1).GetComponent<ParticleSystem> ().Stop();
			bonusTimeLeftWhenPaused = 0;
			// Minus bonusTime puts the end of the bonus window at time 0, so the next pause sees
			// the bonus as expired; the zeroed remainder stops any restart on unpause.
			bonusTimerStartTime = -bonusTime;
		}
	}


	//Fuction to assign points when objects are found
	public void AddPoints (int amount)
	{
		score += amount;
	}


	//Function which pauses the gameplay
	public void PauseGame ()
	{
		if (gameStarted && !gamePaused) 
		{
			if (!menuManager.popupOpened) 
			{
				gamePaused = true;

				//Setup restart counter agaoinst clicks button being spammed
				clicksTimeoutStartTime = Time.time;
				clicksTimeoutCounter = 0;

				// Only mode 1 has the time attack timer; turning off its animator freezes the
				// timer display during the pause.
				if (gameMode == 1)
					LevelControler.Instance.timeAttackTimerHolder.transform.GetChild (0).GetComponent<Animator> ().enabled = false;

				menuManager.ShowPopUpMenu (LevelControler.Instance.pausePanel);
				// The scene is hidden 0.3 seconds after the pause panel is shown, not straight
				// away.
				StartCoroutine ("SceneHolderDisable");

				// Both coroutines are stopped before the remainder is worked out, so neither can
				// overwrite the bar after the saved value is taken.
				StopCoroutine ("BonusProgresBarCoroutine");
				if (GlobalVariables.isAmazon)
					StopCoroutine ("HintProgressCoroutine");

				//Setup resume value for the Bonus Blast
				if (bonusTime + bonusTimerStartTime > Time.time) 
				{
					if (bonusTimeLeftWhenPaused <= 0) 
					{
						bonusTimeLeftWhenPaused = bonusTime + bonusTimerStartTime - Time.time;
					} else 
					{
						bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
					}

				} else 
				{
					// With the window over, this gives a value of zero or less, and UnpauseGame
					// then restarts nothing.
					bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
				}

				// Hint charging is saved and resumed only on this platform; elsewhere the charge
				// coroutine is not stopped here.
				if (GlobalVariables.isAmazon)
				{
					//Setup resume value for the hint charging
					if (hintValue == 0) 
					{
						// This uses the same rule as the bonus remainder, with the tier length (6,
						// 10 or 15) in place of bonusTime.
						if (6 + hintFillStartTime > Time.time) 
						{
							if (hintTimeLeftWhenPaused <= 0)
							{
								hintTimeLeftWhenPaused = (6 + hintFillStartTime) - Time.time;
							} else 
							{
								hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
							}
						} else 
						{
							hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
						}

					} else if (hintValue == 1) 
					{
						if (10 + hintFillStartTime > Time.time) 
						{
							if (hintTimeLeftWhenPaused <= 0)
							{
								hintTimeLeftWhenPaused = (10 + hintFillStartTime) - Time.time;
							} else 
							{
								hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;
							}
						} else 
						{
							hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
						}
					} else 
					{
						if (15 + hintFillStartTime > Time.time) 
						{
							if (hintTimeLeftWhenPaused <= 0)
							{
								hintTimeLeftWhenPaused = (15 + hintFillStartTime) - Time.time;
							} else 
							{
								hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;
							}
						} else 
						{
							hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
						}

					}
				}

				// The reminder coroutine is stopped so it cannot play the hint button animation
				// behind the pause panel.
				StopCoroutine ("PLayHintButtonAnimation");

				SoundManager.Instance.Play_ButtonClick();
			}
		}
	}

	//Coroutine to set the 'GameplayScene' as active
	IEnumerator SceneHolderEnable ()
	{
		// The scene is shown again 0.1 seconds after resume. The panel is inactive now, so it is
		// looked up under its active canvas, since GameObject.Find finds only active objects.
		yield return new WaitForSeconds (0.1f);
		sceneHolderObject.SetActive (true);
		GameObject.Find ("ScenePrefab/Canvas").transform.Find ("GameplayPanel").gameObject.SetActive (true);
	}

	//Coroutine to set the 'GameplayScene' as inactive
	IEnumerator SceneHolderDisable ()
	{
		yield return new WaitForSeconds (0.3f);
		sceneHolderObject.SetActive (false);
		GameObject.Find ("ScenePrefab/Canvas/GameplayPanel").SetActive (false);
	}

	//Function which resumes the gameplay
	public void UnpauseGame ()
	{
		// Resume also runs while the shop popup is open, even if the game was not marked as
		// paused.
		if ((gameStarted && gamePaused) || LevelControler.Instance.shopPopup.activeInHierarchy) 
		{
			gamePaused = false;

			// A remainder of zero or less means the bonus window or the charge ended before the
			// pause, so nothing is resumed.
			if (bonusTimeLeftWhenPaused > 0)
				StartCoroutine ("BonusProgresBarCoroutineAfterPause");

			if (GlobalVariables.isAmazon && hintTimeLeftWhenPaused > 0)
				StartCoroutine ("HintProgressAfterPauseCoroutine");

			if (gameMode == 1)
				LevelControler.Instance.timeAttackTimerHolder.transform.GetChild (0).GetComponent<Animator> ().enabled = true;


			menuManager.ClosePopUpMenu (LevelControler.Instance.pausePanel);
			// A quick resume drops the pause's pending hide.
			StopCoroutine ("SceneHolderDisable");
			StartCoroutine ("SceneHolderEnable");

			// Stopping before starting keeps exactly one reminder running, and its full
			// hintCountDownTime wait starts over.
			if (!GlobalVariables.isAmazon)
			{
				StopCoroutine ("PLayHintButtonAnimation");
				StartCoroutine ("PLayHintButtonAnimation");
			}

			SoundManager.Instance.Play_ButtonClick();
		}
	}

	//Coroutine to pause game when player usessteady clicking - taping random on the screen - while a sctive hidden object is not detected
	IEnumerator PauseCountDownAfterRepetitveClicks ()
	{
		// This is a forced pause for rapid tapping. It marks the game paused straight away so taps
		// cannot start it twice, then waits one frame before playing the countdown animation.
		if (gameStarted && !gamePaused) 
		{
			menuManager.ShowPopUpMenu (LevelControler.Instance.pausePanel);
			StartCoroutine ("SceneHolderDisable");

			gamePaused = true;

			//Setup restart counter agaoinst clicks button being spammed
			clicksTimeoutStartTime = Time.time;
			clicksTimeoutCounter = 0;

			if (gameMode == 1)
				LevelControler.Instance.timeAttackTimerHolder.transform.GetChild (0).GetComponent<Animator> ().enabled = false;
			
			//Pause count down before teh game really pauses
			yield return new WaitForEndOfFrame ();

			LevelControler.Instance.continueButtonHolder.transform.parent.GetComponent<Animator> ().Play ("PauseCount", 0, 0);

			// The interstitial is called by name 1 second into the countdown.
			Invoke ("ShowForcePauseInterstitial", 1);

			// The cast drops the fraction, so a pauseCounterTime of 2.7 gives 4 one-second waits.
			for (int i = 0; i < (int)pauseCounterTime + 2; i++) 
			{
				yield return new WaitForSeconds (1);
			}

			LevelControler.Instance.continueButtonHolder.transform.parent.GetComponent<Animator> ().Play ("StartButtonIdle");
		}

		// This block runs once the countdown is over while the forced pause is still on; it
		// repeats the PauseGame steps except for hiding the scene. The bar and the charge stopped
		// when the pause began, so their start times are moved on by the countdown and the saved
		// remainders are those of that moment.
		if (gameStarted && gamePaused) 
		{
			if (menuManager.popupOpened) 
			{
				bonusTimerStartTime += Time.time - clicksTimeoutStartTime;
				hintFillStartTime += Time.time - clicksTimeoutStartTime;
				gamePaused = true;

				//Setup restart counter agaoinst clicks button being spammed
				clicksTimeoutStartTime = Time.time;
				clicksTimeoutCounter = 0;

				if (gameMode == 1)
					LevelControler.Instance.timeAttackTimerHolder.transform.GetChild (0).GetComponent<Animator> ().enabled = false;

				menuManager.ShowPopUpMenu (LevelControler.Instance.pausePanel);

				StopCoroutine ("BonusProgresBarCoroutine");
				if (GlobalVariables.isAmazon)
					StopCoroutine ("HintProgressCoroutine");

				//Setup resume value for the Bonus Blast
				if (bonusTime + bonusTimerStartTime > Time.time) 
				{
					if (bonusTimeLeftWhenPaused <= 0) 
					{
						bonusTimeLeftWhenPaused = bonusTime + bonusTimerStartTime - Time.time;
					} else 
					{
						bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
					}

				} else 
				{
					bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
				}

				if (GlobalVariables.isAmazon)
				{
					//Setup resume value for the hint charging
					if (hintValue == 0) 
					{
						if (6 + hintFillStartTime > Time.time) 
						{
							if (hintTimeLeftWhenPaused <= 0)
							{
								hintTimeLeftWhenPaused = (6 + hintFillStartTime) - Time.time;
							} else 
							{
								hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
							}
						} else 
						{
							hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
						}

					} else if (hintValue == 1) 
					{
						if (10 + hintFillStartTime > Time.time) 
						{
							if (hintTimeLeftWhenPaused <= 0)
							{
								hintTimeLeftWhenPaused = (10 + hintFillStartTime) - Time.time;
							} else 
							{
								hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;
							}
						} else 
						{
							hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
						}
					} else 
					{
						if (15 + hintFillStartTime > Time.time) 
						{
							if (hintTimeLeftWhenPaused <= 0)
							{
								hintTimeLeftWhenPaused = (15 + hintFillStartTime) - Time.time;
							} else 
							{
								hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;
							}
						} else 
						{
							hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
						}
					}
				}
				StopCoroutine ("PLayHintButtonAnimation");

				SoundManager.Instance.Play_ButtonClick();
			}
		}
	}

	public void ShowForcePauseInterstitial()
	{
		
	}
}
