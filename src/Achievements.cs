/*
 * Tracks achievement progress for the active user and plays the unlock animation. The Score
 * property finds or creates that user's AchievementScores in a dictionary keyed by user name. Each
 * Check method compares a counter, a resource total or the MapController locations against fixed
 * thresholds, writes the new tier into the record, then calls the AchievementUnlock hook.
 * IncResources drives the resource checks, and BuildingUpgrade drives the repair and upgrade
 * counters. AchievementClick and UpdateTimer together award Manager after a 15-second wait.
 * FirstAnim relies on Awake having already found the back and info children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Achievements : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it points at whichever component ran Awake last.
	/// </summary>
	[NonSerialized] public static Achievements instance;
	public bool AchievementsBlock = false;

	/// <summary>
	/// One record per user name, filled lazily by the Score getter.
	/// </summary>
	[SerializeThis]
	Dictionary<string, AchievementScores> Scores = new Dictionary<string, AchievementScores>();

	Transform back;
	Transform info;
	tk2dSprite HL;
	Transform btnMenu;

	/// <summary>
	/// Seconds counted by UpdateTimer; -1 stops counting. It starts at 0, so counting begins before
	/// any AchievementClick.
	/// </summary>
	public float achieveTmr = 0;
	/// <summary>
	/// Names queued by AddUnlock, emptied by ClearUnlock; FullUnllock only reports whether the
	/// queue is non-empty.
	/// </summary>
	UnityScript.Lang.Array stack = new UnityScript.Lang.Array();

	/// <summary>
	/// Empty hook that every check calls after storing the new tier, so an override already sees
	/// the updated record.
	/// </summary>
	public virtual void AchievementUnlock(string s, int level) {
	}

	/// <summary>
	/// True when the named field is above 0. Any name not matched below, such as CoinKeeper or
	/// Alchemy, returns false. Reading Score adds a record for a new user but does not reset it.
	/// </summary>
	public virtual bool IsAchievementOpen(string s) {
		AchievementScores score = Score;
		if(s == "Winner") return score.Winner > 0;
		if(s == "Excellence") return score.Excellence > 0;
		if(s == "Level1") return score.Level1 > 0;
		if(s == "Level2") return score.Level2 > 0;
		if(s == "Level3") return score.Level3 > 0;
		if(s == "Level4") return score.Level4 > 0;
		if(s == "Level5") return score.Level5 > 0;
		if(s == "Level6") return score.Level6 > 0;
		if(s == "Collector") return score.Collector > 0;
		if(s == "Richman") return score.Richman > 0;
		if(s == "Waterboy") return score.Waterboy > 0;
		if(s == "Woodcutter") return score.Woodcutter > 0;
		if(s == "Wizard") return score.Wizard > 0;
		if(s == "Repairman") return score.Repairman > 0;
		if(s == "Originator") return score.Originator > 0;
		if(s == "Modernizer") return score.Modernizer > 0;
		if(s == "Traveler") return score.Traveler > 0;
		if(s == "Hero") return score.Hero > 0;
		if(s == "Joke") return score.Joke > 0;
		if(s == "Fanat") return score.Fanat > 0;
		if(s == "Manager") return score.Manager > 0;
		if(s == "TreeFriends") return score.TreeFriends > 0;
		if(s == "AllParts") return score.AllParts > 0;
		if(s == "Negotiator") return score.Negotiator > 0;
		if(s == "Ghost") return score.Ghost > 0;
		if(s == "Savior") return score.Savior > 0;
		if(s == "Picture") return score.Picture > 0;
		if(s == "Dragon") return score.Dragon > 0;
		if(s == "OldFriends") return score.OldFriends > 0;
		if(s == "Time") return score.Time > 0;
		if(s == "Thief") return score.Thief > 0;
		if(s == "BigFamily") return score.BigFamily > 0;
		if(s == "Help") return score.Help > 0;
		if(s == "Dream") return score.Dream > 0;
		if(s == "Fish") return score.Fish > 0;
		if(s == "Cats") return score.Cats > 0;
		if(s == "Trixter") return score.Trixter > 0;
		if(s == "Secret") return score.Secret > 0;
		if(s == "Eye") return score.Eye > 0;
		return false;
	}

	/// <summary>
	/// For a user not yet in Scores, Reset runs first. It reaches Score, which adds the record, and
	/// then zeroes every field, so values carried in from player data are cleared on that first
	/// call. Tiered names return 0 to 3; every other name returns -1.
	/// </summary>
	public virtual int GetAchievementLevel(string s) {
		if (!Scores.ContainsKey(Players.instance.ActiveUser.name))
			Reset();
		AchievementScores sc = Score;
		if(s == "Collector") return sc.Collector;
		if(s == "Richman") return sc.Richman;
		if(s == "Waterboy") return sc.Waterboy;
		if(s == "Woodcutter") return sc.Woodcutter;
		if(s == "Wizard") return sc.Wizard;
		if(s == "Repairman") return sc.Repairman;
		if(s == "Fanat") return sc.Fanat;
		if(s == "Modernizer") return sc.Modernizer;
		if(s == "Hero") return sc.Hero;
		return -1;
	}

	/// <summary>
	/// A building reaching level 1 of the first listed kinds counts as one repair. Any other level
	/// of Farm, Mine, Well, Sawmill or Main counts as one upgrade. Every call adds exactly one to
	/// the matching counter.
	/// </summary>
	public virtual void BuildingUpgrade(BuildingComponent b) {

		if (b.Level == 1) {
			string s = b.building.Name;
			if (s == "Farm" || s == "Mine" || s == "Well" || s == "Sawmill" || s == "WorkerHouse" || s == "GriffinPlace" || s == "TillianHouse" || s == "BuildingPlace") {
				CheckRepairman();
			}
		} else {
			string s = b.building.Name;
			if (s == "Farm" || s == "Mine" || s == "Well" || s == "Sawmill" || s == "Main") {
				CheckModernizer();
			}
		}
	}
	/// <summary>
	/// Awards Winner when none of the first seLevelCount locations is locked. CheckTraveler runs
	/// afterwards on every call, whether or not Winner was awarded.
	/// </summary>
	public virtual void CheckWinner() {
		AchievementScores sc = Score;
		MapController mc = MapController.instance;
		int allUnlocked = 1;
		for (int i = 0; i < mc.seLevelCount; i++) {
			if (mc.Locations[i].locked) {
				allUnlocked = 0;
				break;
			}
		}

		// The != 1 guard makes the unlock fire at most once while the field stays 1.
		if ((allUnlocked == 1) && (sc.Winner != 1)) {
			sc.Winner = 1;
			AchievementUnlock("Winner", 1);
		}

		CheckTraveler();
	}
	/// <summary>
	/// Awards Excellence when every one of the first seLevelCount locations has exactly 3 stars.
	/// </summary>
	public virtual void CheckExcellence() {
		AchievementScores sc = Score;
		MapController mc = MapController.instance;
		int allStars = 1;
		for (int i = 0; i < mc.seLevelCount; i++) {
			if (mc.Locations[i].stars != 3) {
				allStars = 0;
				break;
			}
		}

		if ((allStars == 1) && (sc.Excellence != 1)) {
			sc.Excellence = 1;
			AchievementUnlock("Excellence", 1);
		}
	}
	/// <summary>
	/// Checks the ceLevelCount locations that follow the first seLevelCount and awards Joke. If
	/// ceLevelCount is 0 the loop never runs, allStars stays 1, and Joke unlocks.
	/// </summary>
	public virtual void CheckCEExcellence() {
		AchievementScores sc = Score;
		MapController mc = MapController.instance;
		int allStars = 1;
		for (int i = mc.seLevelCount; i < mc.seLevelCount + mc.ceLevelCount; i++) {
			if (mc.Locations[i].stars != 3) {
				allStars = 0;
				break;
			}
		}

		if ((allStars == 1) && (sc.Joke != 1)) {
			sc.Joke = 1;
			AchievementUnlock("Joke", 1);
		}
	}
	/// <summary>
	/// The tier comes from the current total in resources[1]: [300,700) gives 1, [700,1500) gives
	/// 2, and 1500 or more gives 3. For example, 750 gives tier 2. A jump from 0 to 2000 goes
	/// straight to tier 3 with no tier 1 or 2 call. Below 300 nothing changes. A total that drops
	/// back into a lower band rewrites the field to that lower tier.
	/// </summary>
	public virtual void CheckCollector() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			300,
			700,
			1500
		};

		if (sc.resources[1] >= d[0] && sc.resources[1] < d[1]) {
			if (sc.Collector != 1) {
				sc.Collector = 1;
				AchievementUnlock("Collector", 1);
			}
		} else {
			if (sc.resources[1] >= d[1] && sc.resources[1] < d[2]) {
				if (sc.Collector != 2) {
					sc.Collector = 2;
					AchievementUnlock("Collector", 2);
				}
			} else {
				if (sc.resources[1] >= d[2] && sc.Collector != 3) {
					sc.Collector = 3;
					AchievementUnlock("Collector", 3);
				}
			}
		}
	}
	/// <summary>
	/// Same banding as CheckCollector, on resources[2] with bounds 500, 1000 and 2000.
	/// </summary>
	public virtual void CheckRichman() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			500,
			1000,
			2000
		};

		if (sc.resources[2] >= d[0] && sc.resources[2] < d[1]) {
			if (sc.Richman != 1) {
				sc.Richman = 1;
				AchievementUnlock("Richman", 1);
			}
		} else {
			if (sc.resources[2] >= d[1] && sc.resources[2] < d[2]) {
				if (sc.Richman != 2) {
					sc.Richman = 2;
					AchievementUnlock("Richman", 2);
				}
			} else {
				if (sc.resources[2] >= d[2] && sc.Richman != 3) {
					sc.Richman = 3;
					AchievementUnlock("Richman", 3);
				}
			}
		}
	}
	/// <summary>
	/// Same banding, on resources[3] with bounds 400, 800 and 1600.
	/// </summary>
	public virtual void CheckWaterboy() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			400,
			800,
			1600
		};

		if (sc.resources[3] >= d[0] && sc.resources[3] < d[1]) {
			if (sc.Waterboy != 1) {
				sc.Waterboy = 1;
				AchievementUnlock("Waterboy", 1);
			}
		} else {
			if (sc.resources[3] >= d[1] && sc.resources[3] < d[2]) {
				if (sc.Waterboy != 2) {
					sc.Waterboy = 2;
					AchievementUnlock("Waterboy", 2);
				}
			} else {
				if (sc.resources[3] >= d[2] && sc.Waterboy != 3) {
					sc.Waterboy = 3;
					AchievementUnlock("Waterboy", 3);
				}
			}
		}
	}
	/// <summary>
	/// Same banding, on resources[0] with bounds 200, 1000 and 2000.
	/// </summary>
	public virtual void CheckWoodcutter() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			200,
			1000,
			2000
		};

		if (sc.resources[0] >= d[0] && sc.resources[0] < d[1]) {
			if (sc.Woodcutter != 1) {
				sc.Woodcutter = 1;
				AchievementUnlock("Woodcutter", 1);
			}
		} else {
			if (sc.resources[0] >= d[1] && sc.resources[0] < d[2]) {
				if (sc.Woodcutter != 2) {
					sc.Woodcutter = 2;
					AchievementUnlock("Woodcutter", 2);
				}
			} else {
				if (sc.resources[0] >= d[2] && sc.Woodcutter != 3) {
					sc.Woodcutter = 3;
					AchievementUnlock("Woodcutter", 3);
				}
			}
		}
	}

	/// <summary>
	/// Same banding, on resources[4] with bounds 200, 1000 and 2000.
	/// </summary>
	public virtual void CheckAlchemy() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			200,
			1000,
			2000
		};

		if (sc.resources[4] >= d[0] && sc.resources[4] < d[1]) {
			if (sc.Alchemy != 1) {
				sc.Alchemy = 1;
				AchievementUnlock("Alchemy", 1);
			}
		} else {
			if (sc.resources[4] >= d[1] && sc.resources[4] < d[2]) {
				if (sc.Alchemy != 2) {
					sc.Alchemy = 2;
					AchievementUnlock("Alchemy", 2);
				}
			} else {
				if (sc.resources[4] >= d[2] && sc.Alchemy != 3) {
					sc.Alchemy = 3;
					AchievementUnlock("Alchemy", 3);
				}
			}
		}
	}

	/// <summary>
	/// Same banding, on resources[5] with bounds 200, 1000 and 2000.
	/// </summary>
	public virtual void CheckCoinKeeper() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			200,
			1000,
			2000
		};

		if (sc.resources[5] >= d[0] && sc.resources[5] < d[1]) {
			if (sc.CoinKeeper != 1) {
				sc.CoinKeeper = 1;
				AchievementUnlock("CoinKeeper", 1);
			}
		} else {
			if (sc.resources[5] >= d[1] && sc.resources[5] < d[2]) {
				if (sc.CoinKeeper != 2) {
					sc.CoinKeeper = 2;
					AchievementUnlock("CoinKeeper", 2);
				}
			} else {
				if (sc.resources[5] >= d[2] && sc.CoinKeeper != 3) {
					sc.CoinKeeper = 3;
					AchievementUnlock("CoinKeeper", 3);
				}
			}
		}
	}

	/// <summary>
	/// Each call counts one more event before banding. The 50th call reaches tier 1, the 150th tier
	/// 2, and the 200th tier 3; calls in between only re-check.
	/// </summary>
	public virtual void CheckWizard() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			50,
			150,
			200
		};

		sc.wizard = sc.wizard + 1;
		if (sc.wizard >= d[0] && sc.wizard < d[1]) {
			if (sc.Wizard != 1) {
				sc.Wizard = 1;
				AchievementUnlock("Wizard", 1);
			}
		} else {
			if (sc.wizard >= d[1] && sc.wizard < d[2]) {
				if (sc.Wizard != 2) {
					sc.Wizard = 2;
					AchievementUnlock("Wizard", 2);
				}
			} else {
				if (sc.wizard >= d[2] && sc.Wizard != 3) {
					sc.Wizard = 3;
					AchievementUnlock("Wizard", 3);
				}
			}
		}
	}
	/// <summary>
	/// Each call, made from BuildingUpgrade, counts one repair; tiers start at 100, 200 and 300.
	/// </summary>
	public virtual void CheckRepairman() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			100,
			200,
			300
		};

		sc.repairman = sc.repairman + 1;
		if (sc.repairman >= d[0] && sc.repairman < d[1]) {
			if (sc.Repairman != 1) {
				sc.Repairman = 1;
				AchievementUnlock("Repairman", 1);
			}
		} else {
			if (sc.repairman >= d[1] && sc.repairman < d[2]) {
				if (sc.Repairman != 2) {
					sc.Repairman = 2;
					AchievementUnlock("Repairman", 2);
				}
			} else {
				if (sc.repairman >= d[2] && sc.Repairman != 3) {
					sc.Repairman = 3;
					AchievementUnlock("Repairman", 3);
				}
			}
		}
	}
	/// <summary>
	/// One-shot award with no condition beyond not already holding it.
	/// </summary>
	public virtual void CheckOriginator() {
		AchievementScores sc = Score;
		if (sc.Originator != 1) {
			sc.Originator = 1;
			AchievementUnlock("Originator", 1);
		}
	}
	/// <summary>
	/// Each call counts one upgrade; tiers start at 150, 200 and 250.
	/// </summary>
	public virtual void CheckModernizer() {
		AchievementScores sc = Score;
		int[] d = new int[3] {
			150,
			200,
			250
		};

		sc.modernizer = sc.modernizer + 1;
		if (sc.modernizer >= d[0] && sc.modernizer < d[1]) {
			if (sc.Modernizer != 1) {
				sc.Modernizer = 1;
				AchievementUnlock("Modernizer", 1);
			}
		} else {
			if (sc.modernizer >= d[1] && sc.modernizer < d[2]) {
				if (sc.Modernizer != 2) {
					sc.Modernizer = 2;
					AchievementUnlock("Modernizer", 2);
				}
			} else {
				if (sc.modernizer >= d[2] && sc.Modernizer != 3) {
					sc.Modernizer = 3;
					AchievementUnlock("Modernizer", 3);
				}
			}
		}
	}
	/// <summary>
	/// Splits the story locations into groups of ten by i / 10. For example, location 23 with 2
	/// stars clears group 2. Six slots means seLevelCount must not exceed 60. A group with no
	/// location in range keeps its 1 and unlocks.
	/// </summary>
	public virtual void CheckLevels() {
		AchievementScores sc = Score;
		MapController mc = MapController.instance;

		int[] groupStars = new int[] {1,1,1,1,1,1};
		for (int i = 0; i < mc.seLevelCount; i++) {
			if (mc.Locations[i].stars != 3) {
				groupStars[i / 10] = 0;
			}
		}

		if ((groupStars[0] == 1) && (sc.Level1 != 1)) {
			sc.Level1 = 1;
			AchievementUnlock("Level1", 1);
			// MonoBehaviour.print, which writes to the Unity console.
			print("#Level1");
		}
		if ((groupStars[1] == 1) && (sc.Level2 != 1)) {
			sc.Level2 = 1;
			AchievementUnlock("Level2", 1);
			print("#Level2");
		}
		if ((groupStars[2] == 1) && (sc.Level3 != 1)) {
			sc.Level3 = 1;
			AchievementUnlock("Level3", 1);
			print("#Level3");
		}
		if ((groupStars[3] == 1) && (sc.Level4 != 1)) {
			sc.Level4 = 1;
			AchievementUnlock("Level4", 1);
			print("#Level4");
		}
		if ((groupStars[4] == 1) && (sc.Level5 != 1)) {
			sc.Level5 = 1;
			AchievementUnlock("Level5", 1);
			print("#Level5");
		}
		if ((groupStars[5] == 1) && (sc.Level6 != 1)) {
			sc.Level6 = 1;
			AchievementUnlock("Level6", 1);
			print("#Level6");
		}
	}
	/// <summary>
	/// Uses the same condition and the same Joke field as CheckCEExcellence, but without the early
	/// break. Whichever of the two runs first unlocks Joke, once.
	/// </summary>
	public virtual void CheckCELevels() {
		AchievementScores sc = Score;
		MapController mc = MapController.instance;

		int allStars = 1;
		for (int i = mc.seLevelCount; i < mc.seLevelCount + mc.ceLevelCount; i++) {
			if (mc.Locations[i].stars != 3) {
				allStars = 0;
			}
		}

		if ((allStars == 1) && (sc.Joke != 1)) {
			sc.Joke = 1;
			AchievementUnlock("Joke", 1);
			print("#Joke");
		}
	}
	/// <summary>
	/// Scans the whole Locations array rather than seLevelCount, and only its first Length / 2 + 1
	/// entries by integer division. For example, 20 locations checks indexes 0 to 10.
	/// </summary>
	public virtual void CheckTraveler() {
		AchievementScores sc = Score;
		MapController mc = MapController.instance;
		int allUnlocked = 1;
		for (int i = 0; i < mc.Locations.Length / 2 + 1; i++) {
			if (mc.Locations[i].locked) {
				allUnlocked = 0;
				break;
			}
		}

		if ((allUnlocked == 1) && (sc.Traveler != 1)) {
			sc.Traveler = 1;
			AchievementUnlock("Traveler", 1);
			print("#Traveler");
		}
	}
	/// <summary>
	/// This and the following empty checks are virtual hooks that do nothing here.
	/// </summary>
	public virtual void CheckHero() {
	}
	public virtual void CheckFanat() {
	}
	public virtual void CheckTreeFriends() {
	}
	public virtual void CheckAllParts() {
	}
	public virtual void CheckNegotiator() {
	}
	public virtual void CheckBalance() {
	}
	public virtual void CheckCalm() {
	}
	public virtual void CheckFamily() {
	}
	public virtual void CheckMonster() {
	}
	public virtual void CheckRoger() {
	}
	public virtual void CheckEscape() {
	}
	public virtual void CheckTreasure() {
	}
	public virtual void CheckLord() {
	}
	public virtual void CheckSecret() {
	}
	public virtual void CheckEye() {
	}
	public virtual void CheckVillage() {
	}
	public virtual void CheckCity() {
	}
	public virtual void CheckSavior() {
	}
	public virtual void CheckUnity() {
	}
	public virtual void CheckGold() {
	}
	/// <summary>
	/// inc must have at least six entries, in the index order of AchievementScores.resources. All
	/// six resource checks run on every call, even for slots that did not change.
	/// </summary>
	public virtual void IncResources(int[] inc) {
		AchievementScores sc = Score;
		// A record deserialized without the array, or with an empty one, is given a fresh six-slot
		// array so the additions below do not go out of range.
		if (sc.resources == null) {
			sc.resources = new int[6];
		}

		if (sc.resources.Length == 0) {
			sc.resources = new int[6];
		}

		sc.resources[0] = sc.resources[0] + inc[0];
		sc.resources[1] = sc.resources[1] + inc[1];
		sc.resources[2] = sc.resources[2] + inc[2];
		sc.resources[3] = sc.resources[3] + inc[3];
		sc.resources[4] = sc.resources[4] + inc[4];
		sc.resources[5] = sc.resources[5] + inc[5];

		CheckCollector();
		CheckRichman();
		CheckWaterboy();
		CheckWoodcutter();
		CheckAlchemy();
		CheckCoinKeeper();
	}
	/// <summary>
	/// Does nothing without an active user or once Manager is held; otherwise it restarts the
	/// 15-second count from 0.
	/// </summary>
	public virtual void AchievementClick() {
		if (Players.instance.ActiveUser == null)
			return;
		AchievementScores sc = Score;
		if (sc.Manager != 0) return;
		achieveTmr = 0;   
	}
	/// <summary>
	/// Has to be called each frame to advance. After more than 15 seconds the first pass awards
	/// Manager, and the next pass sees Manager set and parks the timer at -1.
	/// </summary>
	public virtual void UpdateTimer() {
		if (achieveTmr == -1) return;
		achieveTmr = achieveTmr + Time.deltaTime;
		if (achieveTmr <= 15)
			return;
		else {
			AchievementScores sc = Score;
			if (sc.Manager != 0) { achieveTmr = -1;} else
			{
				sc.Manager = 1;
				AchievementUnlock("Manager", 1);
				print("#Manager");
			}
		}
	}
	/// <summary>
	/// Finds the children by path; FirstAnim needs back and info to be set.
	/// </summary>
	public virtual void Awake() {
		instance = this;
		back = this.transform.FindChild("back");
		info = this.transform.FindChild("back/info");
		btnMenu = this.transform.FindChild("back/btnMenu");
	}

	/// <summary>
	/// Keyed by the active user's name, so two users with the same name share one record. Requires
	/// Players.instance.ActiveUser to be non-null. A user's record is first taken from the player data.
	/// </summary>
	public virtual AchievementScores Score {
		// A new user's record comes from ActiveUser.achievements when that is non-null, otherwise
		// from a fresh object.
		get {
			if (!Scores.ContainsKey(Players.instance.ActiveUser.name))
				Scores.Add(Players.instance.ActiveUser.name, Players.instance.ActiveUser.achievements ?? new AchievementScores());
			return Scores[Players.instance.ActiveUser.name];
		}
	}


	/// <summary>
	/// Zeroes every counter and tier in the active user's record, and replaces resources and fanat
	/// with new arrays. achieveTmr and the unlock queue are left as they are.
	/// </summary>
	public virtual void Reset() {
		AchievementScores sc = Score;
		sc.resources = new int[6];
		sc.wizard = 0;
		sc.repairman = 0;
		sc.modernizer = 0;
		sc.hero = 0;
		sc.fanat = new Int32[0];
		sc.treefriends = 0;
		
		sc.Winner = 0;
		sc.Excellence = 0;
		sc.Level1 = 0;
		sc.Level2 = 0;
		sc.Level3 = 0;
		sc.Level4 = 0;
		sc.Level5 = 0;
		sc.Level6 = 0;
		sc.Collector = 0;
		sc.Richman = 0;
		sc.Waterboy = 0;
		sc.Woodcutter = 0;
		sc.CoinKeeper = 0;
		sc.Alchemy = 0;
		sc.Wizard = 0;
		sc.Repairman = 0;
		sc.Originator = 0;
		sc.Modernizer = 0;
		sc.Traveler = 0;
		sc.Hero = 0;
		sc.Fanat = 0;
		sc.Manager = 0;
		sc.TreeFriends = 0;
		sc.AllParts = 0;
		sc.Negotiator = 0;
		sc.Ghost = 0;
		sc.Savior = 0;
		sc.Picture = 0;
		sc.Dragon = 0;
		sc.OldFriends = 0;
		sc.Time = 0;
		sc.Thief = 0;
		sc.BigFamily = 0;
		sc.Joke = 0;
		sc.Help = 0;
		sc.Dream = 0;
		sc.Fish = 0;
		sc.Cats = 0;
		sc.Trixter = 0;
		sc.Secret = 0;
		sc.Eye = 0;
	}

	/// <summary>
	/// Adds a name to the queue without checking for duplicates.
	/// </summary>
	public virtual void AddUnlock(string s) {
		stack.Add(s);
	}
	public virtual void ClearUnlock() {
		stack.Clear();
	}
	public virtual bool FullUnllock() {
		return stack.length > 0;
	}
	/// <summary>
	/// Coroutine that shows one achievement's icon, header and description, then animates it.
	/// axiTools.Lock(false) runs only if the coroutine reaches its end.
	/// </summary>
	public virtual IEnumerator FirstAnim(string s) {
		axiTools.Lock(true);
		bgMusic.inst.play("achivment");
		// Expects back to have a child a/<s> carrying a tk2dSprite, and that child to have an HL
		// sprite.
		tk2dSprite spr1 = back.FindChild("a/" + s).GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		tk2dSprite spr2 = spr1.transform.FindChild("HL").GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		
		tk2dTextMesh t = info.FindChild("header").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		// The header text comes from key Achievements.<s> and the description from
		// Achievements.<s>_desc; Commit is called after each change.
		t.text = LanguageManager_js.GetText("Achievements." + s);
		t.Commit();
		
		t = info.FindChild("description").GetComponent(typeof(tk2dTextMesh)) as tk2dTextMesh;
		t.text = LanguageManager_js.GetText("Achievements." + s + "_desc");
		t.Commit();
		
		// Moves the panel onto the icon's infopos child, then overrides its local z with -20.
		info.position = spr1.transform.FindChild("infopos").position;
		Vector3 infoPos = info.localPosition;
		infoPos.z = -20;
		info.localPosition = infoPos;
		info.gameObject.SetActive(true);
		
		float tmr = 0;
		// Fades the icon in at twice deltaTime, about half a second, while holding the glow fully
		// transparent.
		while (tmr < 1) {
			tmr = tmr + Time.deltaTime * 2;
			float alpha = Mathf.Clamp(tmr, 0, 1);
			Color iconColor = spr1.color;
			iconColor.a = alpha;
			spr1.color = iconColor;
			Color glowColor = spr2.color;
			glowColor.a = 0;
			spr2.color = glowColor;
			yield return null;
		}
		tmr = 0;
		// Pulses the glow as |sin| over 0 to 2π at three times deltaTime, about 2.1 seconds with
		// two peaks.
		while (tmr < Mathf.PI * 2) {
			tmr = tmr + Time.deltaTime * 3;
			Color glowColor = spr2.color;
			glowColor.a = Mathf.Abs(Mathf.Sin(tmr));
			spr2.color = glowColor;
			yield return null;
		}
		
		// Forces the final state, icon opaque and glow hidden, because the loops can stop past
		// their targets.
		Color iconEnd = spr1.color;
		iconEnd.a = 1;
		spr1.color = iconEnd;
		Color glowEnd = spr2.color;
		glowEnd.a = 0;
		spr2.color = glowEnd;
		axiTools.Lock(false);
	}
}
