/*
 * Holds tunable reward and continue-cost values, and uses PlayerPrefs as the persistent store for
 * player flags, share-dialog counts, difficulty and per-character unlock state. Flags use an int
 * convention where 0 means enabled and 1 means disabled, so a key that was never written reads as
 * enabled. Each character's unlock string is stored under its index followed by unlockableKey, for
 * every index in UFE's versus-mode character list. InitData seeds entries that are missing,
 * CheckResetUnlock can overwrite them once, and ResetAllKey empties them. Continue cost and bonus
 * exp are multiplied by per-run counters that ResetStoryMoveVariables sets back to 1.
 */
using UnityEngine;
using SIS;

[System.Serializable]
public class PlayerVariable : System.Object
{
    public enum GameDifficulty { Easy , Normal ,Hard};
    [HideInInspector]
    public bool hasReceivedSharingReward;
    [HideInInspector]
    public bool hasShowedSharingDialogForTheFirstTime;
    public int shareRewardCoin;
    [HideInInspector]
    public int showingShareDialogCount;
    public int maxShowShareDialogCount = 3;
	public int expBonus = 10;
	public int videoRewardCoin = 10;//phan con thuong khi xem 1 video
	public int coinForContinue = 10;//so xu can de choi tiep
	public int increasingCoinEachContinue = 10;
	[HideInInspector]
	public int expBonusCount = 1;
	[HideInInspector]
	public int continueByCoinCount = 1;


    [HideInInspector]
    public string receivingSharingRewardKey = "hasRecievedSharingReward";
    [HideInInspector]
    public string showingSharingDialogForTheFirstTimeKey = "showingSharingDialogForTheFirstTime";
    [HideInInspector]
    public string showingShareDialogCountKey = "showingShareDialogCountKey";
    [HideInInspector]
    public string selectDifficultyForTheFirstTimeKey = "selectDifficultyForTheFirstTime";
    [HideInInspector]
    public string gameDifficultyKey = "difficulty";
    [HideInInspector]
    public string selectLanguageForTheFirstTimeKey = "selectLanguageForTheFirstTimeKey";


    [HideInInspector]
    public string unlockableKey = "_unlockable";
    [HideInInspector]
    public string unlockedKey = "unlocked";
    [HideInInspector]
    public string lockedKey = "locked";
    [HideInInspector]
    public string resetUnlockKey = "resetUnlock";

	/// <summary>
	/// Indexed by the GameDifficulty int value, so Easy gives 0, Normal 10 and Hard 20; it needs
	/// one entry per enum member.
	/// </summary>
	public  int [] bonusExp = new int[3] { 0, 10, 20 };

    public PlayerVariable()
    {
    }

    public void InitData()
    {
        InitUnlockingCharacter();
    }

    /// <summary>
    /// The reset runs only while resetUnlockKey reads as enabled; DisableKey then stores 1, so
    /// later calls skip it until the key is set back to 0.
    /// </summary>
    public void CheckResetUnlock()
    {
        if (CheckEnableKey(resetUnlockKey))
        {
            ResetUnlockingCharacter();
            DisableKey(resetUnlockKey);
        }
    }

    public bool CheckEnableKey(string key)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so unset keys count as enabled.
        return PlayerPrefs.GetInt(key) == 0;
    }

    public void DisableKey(string key)
    {
        PlayerPrefs.SetInt(key, 1);
    }

    public void ResetKeyCount(string key)
    {
        PlayerPrefs.SetInt(key, 0);
    }

    public void IncreaseKeyCount(string key)
    {
        // A missing key reads as 0, so the first call stores 1.
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + 1);
    }

    public bool HasShowingShareDialogCountReachedMaxCount()
    {
        // With the default maximum of 3, this turns true once the stored count reaches 3.
        return PlayerPrefs.GetInt(showingShareDialogCountKey) >= maxShowShareDialogCount;
    }

    public void SetDifficulty(GameDifficulty difficulty)
    {
        // Stored as the enum's int value so that GetDifficulty can cast it back.
        PlayerPrefs.SetInt(gameDifficultyKey,(int) difficulty);

        if (difficulty == GameDifficulty.Easy)
        {
            UFE.SetAIDifficulty(AIDifficultyLevel.Easy);
        }
        else if (difficulty == GameDifficulty.Normal)
        {
            UFE.SetAIDifficulty(AIDifficultyLevel.Normal);
        }
        else if (difficulty == GameDifficulty.Hard)
        {
            UFE.SetAIDifficulty(AIDifficultyLevel.Hard);
        }
    }

    public GameDifficulty GetDifficulty()
    {
        // An unset key reads as 0, which maps to Easy.
        return (GameDifficulty)PlayerPrefs.GetInt(gameDifficultyKey);
    }

    public int GetExpBonusOfDifficulty(GameDifficulty difficulty)
    {
		return bonusExp [(int)difficulty];
    }

    public int GetExpBonusOfCurrentDifficulty()
    {
		return bonusExp [(int)GetDifficulty ()];
    }

    public void UnlockCharacter(int characterIndex)
    {
        PlayerPrefs.SetString(characterIndex + unlockableKey, unlockedKey);
    }

    public bool IsCharacterUnlocked(int characterIndex)
    {
        // Only an exact match with unlockedKey counts, so both locked and never-initialised
        // characters return false.
        return PlayerPrefs.GetString(characterIndex + unlockableKey).Equals(unlockedKey);
    }

    private bool IsCharacterInited(int characterIndex)
    {
        // Any stored value, locked or unlocked, counts as initialised. The empty strings written
        // by ResetAllKey make a character uninitialised again.
        return !PlayerPrefs.GetString(characterIndex + unlockableKey).Equals(string.Empty);
    }

    private void ResetUnlockingCharacter()
    {
        var charactersVsMode = UFE.config.storyMode.selectableCharactersInVersusMode;

        foreach (var c in charactersVsMode)
        {
            // Unlike InitUnlockingCharacter, this overwrites existing values, so indices 0 and 1
            // end unlocked and every other character ends locked.
            if (c == 0 || c == 1)
            {
                PlayerPrefs.SetString(c + unlockableKey, unlockedKey);
            }
            else
            {
                PlayerPrefs.SetString(c + unlockableKey, lockedKey);
            }

            Debug.Log("Reset unlocking character: " + c + " " + IsCharacterUnlocked(c));
        }
    }

    public void InitUnlockingCharacter()
    {
        var charactersVsMode = UFE.config.storyMode.selectableCharactersInVersusMode;

        foreach (var c in charactersVsMode)
        {
            //unlock first two characters
            if (c == 0 || c == 1)
            {
                // Writes only when nothing is stored yet, so earlier unlocks survive repeated
                // InitData calls.
                if (!IsCharacterInited(c))
                {
                    PlayerPrefs.SetString(c + unlockableKey, unlockedKey);

                }
            }
            else if (!IsCharacterInited(c))
                PlayerPrefs.SetString(c + unlockableKey, lockedKey);
        }
    }



	public void ResetStoryMoveVariables()
	{
		continueByCoinCount = 1;
		expBonusCount = 1;
	}

	public int GetCoinForContinue()
	{
		// With coinForContinue at 10, the first continue costs 10; after one paid continue the
		// count is 2, so the next continue costs 20.
		return coinForContinue  * continueByCoinCount;
	}

	public int GetBonusExp()
	{
		return expBonus * expBonusCount;
	}
		
	public bool SpendCoinToContinue()
	{
		var value = DBManager.GetFunds ("coins");
		var coinCountContinue =  GetCoinForContinue();
		// If the player has too few coins, funds and the counter stay unchanged and the method
		// returns false.
		if (value >= coinCountContinue)
		{
			SIS.DBManager.SetFunds("coins", SIS.DBManager.GetFunds("coins")
				- coinCountContinue);
			// Raises the price of the next continue in this run.
			continueByCoinCount++;

			return true;
		}
		return false;
	}

    public void ResetAllKey()
    {
        // Writing 0 makes each flag read as enabled again through CheckEnableKey; resetUnlockKey
        // is not among them.
        PlayerPrefs.SetInt(receivingSharingRewardKey, 0);
        PlayerPrefs.SetInt(showingSharingDialogForTheFirstTimeKey, 0);
        PlayerPrefs.SetInt(showingShareDialogCountKey, 0);
        PlayerPrefs.SetInt(selectDifficultyForTheFirstTimeKey, 0);
        PlayerPrefs.SetInt(selectLanguageForTheFirstTimeKey, 0);

        var selectableCharactersInVsMode = UFE.config.storyMode.selectableCharactersInVersusMode;

        foreach (var character in selectableCharactersInVsMode)
        {
            // Emptied entries are treated as new, so the next InitUnlockingCharacter reseeds them
            // as locked or unlocked.
            PlayerPrefs.SetString(character + unlockableKey, string.Empty);
        }
    }
}
