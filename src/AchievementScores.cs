/*
 * Serializable per-user achievement record that Achievements reads and writes. Each capitalized
 * field holds an unlocked tier, where 0 means locked. The lowercase fields and resources hold the
 * running counts that those tiers are computed from.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementScores {
	/// <summary>
	/// Six running totals, one per resource, each with its own achievement: index 0 Woodcutter, 1
	/// Collector, 2 Richman, 3 Waterboy, 4 Alchemy, 5 CoinKeeper.
	/// </summary>
	public int[] resources;
	
	public int Originator;
	public int Level1;
	public int Level2;
	public int Level3;
	public int Level4;
	public int Level5;
	public int Level6;
	public int Winner;
	public int Excellence;
	public int Collector;
	public int Richman;
	public int Waterboy;
	public int Woodcutter;
	public int CoinKeeper;
	public int Alchemy;
	
	public int wizard;
	public int Wizard;
	
	public int repairman;
	public int Repairman;
	
	public int modernizer;
	public int Modernizer;
	
	public int hero;
	public int Hero;
	
	public int Traveler;
	
	public int[] fanat;
	public int Fanat;
	
	public int treefriends;
	public int TreeFriends;
	public int Manager;
	public int AllParts;
	public int Negotiator;
	public int Ghost;
	public int Savior;
	public int Picture;
	public int Dragon;
	public int OldFriends;
	public int Time;
	public int Thief;
	public int BigFamily;
	public int Joke;
	public int Help;
	public int Dream;
	public int Fish;
	public int Cats;
	public int Trixter;
	public int Secret;
	public int Eye;
	
	/// <summary>
	/// Starts resources at length 6 so IncResources can index slots 0 to 5 directly, and gives
	/// fanat an empty array instead of null.
	/// </summary>
	public AchievementScores() {
		fanat = new int[0];
		resources = new int[6];
	}
	
}
