/*
 * Holds one player's serializable progress: XP, money, horses, riding challenge records, unlock
 * flags, seen-message flags and achievement counters. SavegameMigration brings a loaded save up to
 * the current shape. It pads arrays to the current enum counts, creates missing achievement
 * objects, replaces short horse equipment and grants a one-time level bonus. AddXp awards a coin
 * when the level rises and saves through Game.Save, while AddMoney and SetMoney flag a money
 * particle. Challenge records are found by id in the riding array and appended on first request,
 * and unlock flags form a bool array indexed by challenge id that grows on demand.
 */
using System;

[Serializable]
public class SaveData : ISaveGame {
    public string name = "noname";

    public int m_xp = 0;
    public int m_money = 0;

    /// <summary>
    /// May stay null; the equipment migration loop checks for null before reading the length.
    /// </summary>
    public Horse[] horses = null;
    public int activeHorseSlot = 0;
    public RidingChallengeInfo[] riding= new RidingChallengeInfo[0];
    public RidingChallengeInfo[] ponyRiding = new RidingChallengeInfo[0];
    /// <summary>
    /// One flag per ChallengeGroup; the migration resizes it when the enum count changes.
    /// </summary>
    public bool[] hasSeenRiding = new bool[(int)ChallengeGroup.COUNT];
    /// <summary>
    /// Indexed by challenge id; null means no unlock has been recorded yet, and the migration uses
    /// that to rebuild flags from XP.
    /// </summary>
    public bool[] unlockedChallenges = null;

    public bool hasSeenStable = false;
    public bool hasSeenEnergyFullMessage = false;
    public bool hasSeenWelcomeMessage = false;
    public bool hasSeenShopMessage = false;
    public bool hasPurchasedDecoItem = false;
    public bool hasSeenSaddleHouseUnlockMessage = false;
    public bool saddleHouseUnlocked = false;
    public string lastSaveVersion = string.Empty;

    public int[] purchasedDecoIds = new int[0];
    public int[] giftIds = new int[0];
    public AchievementData achievementData = null;
    public BaseAchievementData ponyAchievementData = null;
    public int highestKnownDecoId = 0;
    /// <summary>
    /// Guards the one-time level bonus in SavegameMigration so it is paid only once per save.
    /// </summary>
    public bool hasGotLevelMoney = false;

    public bool hasSeenStableNameTagMessage = false;

    public SaveData() {
    }

    public void SavegameMigration() {
        // Copies the old flags into a fresh array of ChallengeGroup.COUNT entries, so groups added
        // later start as false.
        if (hasSeenRiding.Length != (int)ChallengeGroup.COUNT) {
            UnityEngine.Debug.LogWarning("savegame migration: updating hasSeenRiding");

            bool[] temp = new bool[(int)ChallengeGroup.COUNT];
            for (int i = 0; i < hasSeenRiding.Length; i++) {
                temp[i] = hasSeenRiding[i];
            }

            hasSeenRiding = temp;
        }

        // fix from 0.98.38 - previous versions didnt save xp level (because there wasnt any)
        // so check ingame level until we find a better solution
        if (unlockedChallenges == null && m_xp > 0) {
            UnityEngine.Debug.LogWarning("savegame migration: updating unlockedChallengeIds");
            // Only runs when the save has XP but no unlock array, so a fresh save with 0 XP keeps
            // the null array.
            UnlockChallengesByXP();
        }

        #region migration for achievements data

        if (achievementData == null) {
            UnityEngine.Debug.Log("savegame migration: achievementData");
            achievementData = new AchievementData();
        }
        if (achievementData.completedAchievements == null) {
            UnityEngine.Debug.Log("savegame migration: completedAchievements");
            achievementData.completedAchievements = new int[0];
        }
        // Pads the counts to one entry per stroke game type index used by StrokeMinigame.
        if (achievementData.strokeGameCounts  == null || achievementData.strokeGameCounts.Length < (int)MinigameType.COUNT) {
            UnityEngine.Debug.Log("savegame migration: strokeGameCount");
            int[] temp = new int[(int)MinigameType.COUNT];
            // The null test sits inside the loop condition, so a missing array copies nothing and
            // every count starts at 0.
            for (int i = 0; achievementData.strokeGameCounts != null && i < achievementData.strokeGameCounts.Length; i++) {
                temp[i] = achievementData.strokeGameCounts[i];
            }
            achievementData.strokeGameCounts = temp;
        }
        if (ponyAchievementData == null) {
            ponyAchievementData = new BaseAchievementData();    
        }
        // Same padding as for the main achievement data, applied to the pony counters after making
        // sure the object exists.
        if (ponyAchievementData.strokeGameCounts  == null || ponyAchievementData.strokeGameCounts.Length < (int)MinigameType.COUNT) {
            UnityEngine.Debug.Log("savegame migration: strokeGameCount pony");
            int[] temp = new int[(int)MinigameType.COUNT];
            for (int i = 0; ponyAchievementData.strokeGameCounts != null && i < ponyAchievementData.strokeGameCounts.Length; i++) {
                temp[i] = ponyAchievementData.strokeGameCounts[i];
            }
            ponyAchievementData.strokeGameCounts = temp;
        }
        #endregion
   
        if (purchasedDecoIds == null) {
            UnityEngine.Debug.Log("savegame migration: purchasedDecoIds");
            purchasedDecoIds = new int[0];
        }

        // Horses with fewer equipped entries than this get their whole array replaced by the
        // defaults, not just the missing slots.
        int defaultDecoCount = 5;
        for(int i=0;horses != null && i<horses.Length;i++) {
            Horse horse = horses[i];
            if(horse.equippedItems == null || horse.equippedItems.Length < defaultDecoCount) {
                UnityEngine.Debug.Log("savegame migration: equippedItems");
                horse.equippedItems = DecoManager.GetDefaultEquipment(horse);
            }
        }

        // Pays one coin per current level once, e.g. 1200 XP mapping to level 5 adds 5 coins, then
        // sets the flag so later loads skip it.
        if(hasGotLevelMoney == false) {
            int lvl = XP.GetLevelFromXp(m_xp);
            AddMoney(lvl);
            hasGotLevelMoney = true;
            UnityEngine.Debug.Log("savegame migration: hosGotLvelMoney. Added money: " + lvl);
        }
    }


    public int GetXp() {
        return m_xp;
    }

    /// <summary>
    /// Awards at most one coin per call even when the level rises by several, e.g. level 2 to 4
    /// still adds 1 coin. It saves the game on every call, and only a positive delta requests the
    /// XP particle.
    /// </summary>
    public void AddXp(int _delta) {
        int oldLevel = XP.GetLevelFromXp(m_xp);

        m_xp += _delta;

        if(XP.GetLevelFromXp(m_xp) > oldLevel) {
            UnityEngine.Debug.Log("user has reached new level... so give him a coin");
            AddMoney(1);
        }

        Game.Save();

        if (_delta > 0) {
            Game.pendingXPParticle = true;
        }

        UpdateTile();
    }

    public int GetMoney() {
        return m_money;
    }

    public void AddMoney(int _delta) {
        m_money += _delta;

        UpdateTile();

        Game.pendingMoneyParticle = true;
    }

    public void SetMoney(int _new) {
        m_money = _new;
        UpdateTile();
        Game.pendingMoneyParticle = true;
    }

    public RidingChallengeInfo GetChallengeInfoForCurrentHorse(int _challengeId) {

		// Without a current horse the save's riding list is used.
		RidingChallengeInfo[] ridingList = GetChallengeInfoArrayForCurrentHorse() ?? riding;
        // Linear search by id; the first entry with a matching id is returned.
        for(int i=0;i<ridingList.Length; i++) {
            if(ridingList[i].id == _challengeId) {
                return ridingList[i];   
            }
        }

        // Not found: copies the list into an array one longer, e.g. 3 entries become 4 with the
        // new record at index 3. Storing it in riding means the next lookup for this id finds it.
        RidingChallengeInfo[] newList = new RidingChallengeInfo[ridingList.Length + 1];
        for(int i=0;i<ridingList.Length;i++) {
            newList[i] = ridingList[i];
        }

        RidingChallengeInfo newInfo = new RidingChallengeInfo();
        newInfo.id = _challengeId;
        newList[newList.Length - 1] = newInfo;

        riding = newList;
        
        return newInfo;
    }

    /// <summary>
    /// Returns riding whenever HorseManager reports a current horse; the array is not chosen per
    /// horse.
    /// </summary>
    public RidingChallengeInfo[] GetChallengeInfoArrayForCurrentHorse() {
		Horse horse = HorseManager.GetHorse();
		// Returns null when there is no current horse.
		if(horse == null)
		{
			return null;
		}
        return riding;
    }

	/// <summary>
	/// Returns riding for either value of _pony.
	/// </summary>
	public RidingChallengeInfo[] GetChallengeInfoArray(bool _pony)
	{
		return riding;
	}

    /// <summary>
    /// Challenges that don't need unlocking always pass. Otherwise an id beyond the array, or a
    /// null array, counts as locked.
    /// </summary>
    public bool IsChallengeUnlocked(GateChallenge _challenge ) {
        if(_challenge.needsUnlock == false) {
            return true;
        }

        int id = _challenge.id;
        if(unlockedChallenges == null || unlockedChallenges.Length <= id) {
            return false;
        }

        if(unlockedChallenges[id] == false) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Grows the array to exactly _id + 1 entries when needed, e.g. length 3 and id 5 give length 6
    /// with indices 3 and 4 left false.
    /// </summary>
    public void UnlockChallenge(int _id) {
		if(unlockedChallenges == null) {
			unlockedChallenges = new bool[_id + 1];
		}
		else if(unlockedChallenges.Length <= _id) {
            bool[] temp = new bool[_id + 1];
            for (int i = 0; i < unlockedChallenges.Length; i++) {
                temp[i] = unlockedChallenges[i];
            }

            unlockedChallenges = temp;
        }

        unlockedChallenges[_id] = true;
    }

    /// <summary>
    /// Treats each index of XP.requiredXP as a challenge id and unlocks it when the current XP has
    /// reached that threshold; any earlier flags are replaced.
    /// </summary>
    void UnlockChallengesByXP() {
        int challCount = XP.requiredXP.Length;
        unlockedChallenges = new bool[challCount];
        for(int i=0;i<challCount;i++) {
            unlockedChallenges[i] = m_xp >= XP.requiredXP[i];
        }
    }

    public void UpdateTile() {
    }   
}
