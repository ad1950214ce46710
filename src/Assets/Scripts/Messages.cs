/*
 * Static game data and helpers shared across scenes: one tutorial message per component type, a
 * pause and resume pair that saves and restores Time.timeScale, and an ordered achievement list.
 * Callers pass an event object to CheckAchievments, which runs every pending checker on it and
 * refreshes a UI Text. The text shows the last achieved entry and the first pending one, by index.
 * The reach checks divide by LenToMetres, so that field must be set before they run.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;


public class Messages{
	
	/// <summary>
	/// A struct held as a dictionary value, so marking alreadySeen means writing the whole entry
	/// back under its key.
	/// </summary>
	public struct TutorialMessage{
		public bool alreadySeen;
		public string message;
	}

	/// <summary>
	/// Null means no name has been entered yet. TutorialScripture shows its name prompt only while
	/// this is null, and sets it once a valid name is confirmed.
	/// </summary>
	public static string HamsterName = null;

	public static readonly Dictionary<System.Type, TutorialMessage> messages;
	/// <summary>
	/// Written by FreezeTime and by TutorialScripture.Start, and read by UnfreezeTime and by
	/// TutorialScripture when name entry ends.
	/// </summary>
	public static float previousTimeScale;

	public struct Achievment{
		public bool achieved;
		public string message;
		/// <summary>
		/// Takes any object. Each checker here returns false for anything that is not a GameObject.
		/// </summary>
		public delegate bool CheckAchievment(System.Object a);
		public CheckAchievment achievmentChecker;
	}

	/// <summary>
	/// Divisor for the reach thresholds. For example, at 0.01 Reach1000 needs y of at least 10 /
	/// 0.01 = 1000.
	/// </summary>
	public static float LenToMetres;
	public static Achievment[] achievments;

	static Messages(){
		messages = new Dictionary<Type, TutorialMessage>();
		messages.Add(typeof(BoostingScripture), new TutorialMessage(){
			message = "Choose a spot to attach this booster\nbefore the time runs out!"});
		messages.Add(typeof(AbstractAttachable), new TutorialMessage(){
			message = "You picked up a sturdy shield!"});
		messages.Add(typeof(HeroicScripture), new TutorialMessage(){
			message = "Welcome to HamsterX!\nStart by launching yourself at a booster!\n\n\nControls\nLeft Arrow / Right Arrow\n-or-\nLeft Mouse Button / Right Mouse Button"});

		// Array order is display order. The last checker always returns false, so at least one
		// entry stays pending; UpdateAchievmentText relies on that to index firstNotDone.
		achievments = new Achievment[]
		{
			new Achievment(){
				achieved = false,
				message = "Attach a booster",
				achievmentChecker = AttachABoosterCheck
			},
			new Achievment(){
				achieved = false,
				message = "Attach two different boosters",
				achievmentChecker = AttachDifferentBooster
			},
			new Achievment(){
				achieved = false,
				message = "Reach 1000 cm",
				achievmentChecker = Reach1000
			},
			new Achievment(){
				achieved = false,
				message = "Attach a shield",
				achievmentChecker = AttachAShield
			},
			new Achievment(){
				achieved = false,
				message = "Reach 1800 cm",
				achievmentChecker = Reach1800
			},
			new Achievment(){
				achieved = false,
				message = "Attach a super booster",
				achievmentChecker = AttachASuperBooster
			},
			new Achievment(){
				achieved = false,
				message = "Reach 3600 cm",
				achievmentChecker = Reach3600
			},
			new Achievment(){
				achieved = false,
				message = "Beat the Highscore!",
				achievmentChecker = Troll
			}
		};
	}

	#region Time Freezing

	/// <summary>
	/// Call this once per UnfreezeTime. A second call before unfreezing would store 0 as the scale
	/// to restore.
	/// </summary>
	public static void FreezeTime(){
		previousTimeScale = Time.timeScale;
		Time.timeScale = 0;
	}

	public static void UnfreezeTime(){
		Time.timeScale = previousTimeScale;
	}

	#endregion

	#region Achievement Checking

	/// <summary>
	/// Every pending entry is tested against the same object in one pass, so a single event can
	/// complete several achievements. The text is rebuilt after each new completion.
	/// </summary>
	public static void CheckAchievments(System.Object obj, Text text){
		for(int i = 0; i < achievments.Length; ++i){
			if(!achievments[i].achieved){
				if(achievments[i].achievmentChecker(obj)){
					achievments[i].achieved = true;
					UpdateAchievmentText(text);
				}
			}
		}
	}

	/// <summary>
	/// Finds the highest-index achieved entry and the lowest-index pending one. With flags
	/// T,F,T,F,… lastDone is 2 and firstNotDone is 1, giving "☑ Reach 1000 cm" over "☐ Attach two
	/// different boosters".
	/// </summary>
	public static void UpdateAchievmentText(Text text){
		int lastDone = -1;
		int firstNotDone = int.MaxValue;
		for(int counter = 0; counter < achievments.Length; ++counter){
			var curr = achievments[counter];
			if(curr.achieved){
				lastDone = counter;
			}else{
				if(firstNotDone>counter){
					firstNotDone = counter;
				}
			}
		}

		var resText = string.Empty;
		if(lastDone >= 0){
			resText = "☑ " + achievments[lastDone].message + '\n';
		}
		resText += "☐ " + achievments[firstNotDone].message;

		text.text = resText;
	}

	#region Achievment Helpers
	private static bool Reach1000(System.Object obj)
	{
		return ReachN(obj, 10 / LenToMetres);
	}
	private static bool Reach1800(System.Object obj)
	{
		return ReachN(obj, 18 / LenToMetres);
	}
	private static bool Reach3600(System.Object obj)
	{
		return ReachN(obj, 36 / LenToMetres);
	}

	private static bool Troll(System.Object obj)
	{
		return false;
	}

	/// <summary>
	/// True only for a GameObject that carries HeroicScripture and whose world y is at least n.
	/// </summary>
	private static bool ReachN(System.Object obj, float n)
	{
		if(obj is GameObject){
			var gameObj = (GameObject) obj;
			var hero = gameObj.GetComponent<HeroicScripture>();

			if(null != hero){
				return n <=  gameObj.transform.position.y;
			}
			return false;			
		}
		return false;
	}
	
	/// <summary>
	/// Needs a booster whose boostForce is strictly above 20, so exactly 20 does not count.
	/// </summary>
	private static bool AttachASuperBooster(System.Object obj)
	{
		if(obj is GameObject){
			var gameObj = obj as GameObject;
			var booster = gameObj.GetComponent<BoostingScripture>();

			if(null != booster){
				return booster.boostForce > 20;
			}
			return false;			
		}
		return false;	
	}

	/// <summary>
	/// Counts as a shield when the object has an AbstractAttachable but no BoostingScripture, so
	/// boosters are excluded.
	/// </summary>
	private static bool AttachAShield(System.Object obj)
	{
		if(obj is GameObject){
			var gameObj = obj as GameObject;

			bool isShield = false;
			isShield |= null != gameObj.GetComponent<AbstractAttachable>();
			isShield &= null == gameObj.GetComponent<BoostingScripture>();

			return isShield;
		}
		return false;
	}

	/// <summary>
	/// Searches every booster under the hero that this booster points to. The check passes once at
	/// least one has SecondaryColour and at least one does not.
	/// </summary>
	private static bool AttachDifferentBooster(System.Object obj)
	{
		if(obj is GameObject){
			var gameObj = obj as GameObject;

			var booster = gameObj.GetComponent<BoostingScripture>();

			if(null != booster){
				bool foundPrimaryBooster = false;
				bool foundSecondaryBooster = false;

				var playerBoosters = booster.hero.gameObject.GetComponentsInChildren<BoostingScripture>();
				foreach(var playerBooster in playerBoosters){

					if(playerBooster.SecondaryColour){
						foundSecondaryBooster = true;
					}else{
						foundPrimaryBooster = true;
					}
				}

				return foundSecondaryBooster && foundPrimaryBooster;
			}
			return false;			
		}
		return false;		
	}

	/// <summary>
	/// Any GameObject with a BoostingScripture passes.
	/// </summary>
	private static bool AttachABoosterCheck(System.Object obj)
	{
		if(obj is GameObject){
			var gameObj = obj as GameObject;
			return gameObj.GetComponent<BoostingScripture>() != null;
		}
		return false;
	}

	#endregion

	#endregion
}
