/*
 * Checks PlayerVariable's saved behaviour through the config that ShopScene.Load builds. xUnit
 * makes a new instance for each test, and its constructor wipes PlayerPrefs, which rewrites
 * PlayerPrefs.txt empty. It also zeroes the static coin balance and reloads the scene before each
 * test. That way unlocks, difficulty, continue prices and key counts left behind by an earlier
 * test or run do not leak in.
 */
using UnityEngine;
using Xunit;

public class PlayerVariableTests
{
    private readonly PlayerVariable playerVariable;

    public PlayerVariableTests()
    {
        PlayerPrefs.DeleteAll();
        SIS.DBManager.SetFunds("coins", 0);
        ShopScene.Load();
        playerVariable = UFE.config.playerVariable;
    }

    [Fact]
    public void UnlocksStartWithTwoFightersSurviveInitAndResetOnce()
    {
        Assert.True(playerVariable.IsCharacterUnlocked(1));
        Assert.False(playerVariable.IsCharacterUnlocked(2));

        // An unlock made after boot must survive running both boot calls again.
        playerVariable.UnlockCharacter(4);
        playerVariable.InitData();
        playerVariable.CheckResetUnlock();
        Assert.True(playerVariable.IsCharacterUnlocked(4));

        // Zeroing the saved reset flag is what makes the next CheckResetUnlock drop fighter 4's
        // unlock.
        PlayerPrefs.SetInt(playerVariable.resetUnlockKey, 0);
        playerVariable.CheckResetUnlock();
        Assert.False(playerVariable.IsCharacterUnlocked(4));

        // ResetAllKey clears even the starting unlocks; InitData then brings fighter 0 back but
        // not fighter 4.
        playerVariable.ResetAllKey();
        Assert.False(playerVariable.IsCharacterUnlocked(0));
        playerVariable.InitData();
        Assert.True(playerVariable.IsCharacterUnlocked(0));
        Assert.False(playerVariable.IsCharacterUnlocked(4));
    }

    [Fact]
    public void DifficultyIsSavedAndSetsTheAIAndBonus()
    {
        Assert.Equal(PlayerVariable.GameDifficulty.Easy, playerVariable.GetDifficulty());

        // A single SetDifficulty call both saves the level and sets the engine's static
        // aiDifficulty.
        playerVariable.SetDifficulty(PlayerVariable.GameDifficulty.Hard);
        Assert.Equal(PlayerVariable.GameDifficulty.Hard, playerVariable.GetDifficulty());
        Assert.Equal(AIDifficultyLevel.Hard, UFE.aiDifficulty);
        Assert.Equal(20, playerVariable.GetExpBonusOfCurrentDifficulty());
        Assert.Equal(10, playerVariable.GetExpBonusOfDifficulty(PlayerVariable.GameDifficulty.Normal));
    }

    [Fact]
    public void ContinuesCostMoreEachTimeAndNothingWhenShort()
    {
        SIS.DBManager.SetFunds("coins", 25);

        // Worked: with 25 coins the first continue costs 10 and leaves 15, and the price rises to
        // 20. The second continue then fails without taking coins, because 15 is below 20.
        Assert.True(playerVariable.SpendCoinToContinue());
        Assert.Equal(15, SIS.DBManager.GetFunds("coins"));
        Assert.Equal(20, playerVariable.GetCoinForContinue());
        Assert.False(playerVariable.SpendCoinToContinue());
        Assert.Equal(15, SIS.DBManager.GetFunds("coins"));
        Assert.Equal(20, playerVariable.GetCoinForContinue());

        // Resetting the story run puts the continue price back to its first value of 10.
        playerVariable.ResetStoryMoveVariables();
        Assert.Equal(10, playerVariable.GetCoinForContinue());
        Assert.Equal(10, playerVariable.GetBonusExp());
    }

    [Fact]
    public void KeysDisableOnceAndCountsReachTheMax()
    {
        Assert.True(playerVariable.CheckEnableKey("rated"));
        playerVariable.DisableKey("rated");
        Assert.False(playerVariable.CheckEnableKey("rated"));

        string countKey = playerVariable.showingShareDialogCountKey;
        // Three increments reach the share-dialog maximum where two do not, and ResetKeyCount
        // brings the count back below it.
        playerVariable.IncreaseKeyCount(countKey);
        playerVariable.IncreaseKeyCount(countKey);
        Assert.False(playerVariable.HasShowingShareDialogCountReachedMaxCount());
        playerVariable.IncreaseKeyCount(countKey);
        Assert.True(playerVariable.HasShowingShareDialogCountReachedMaxCount());
        playerVariable.ResetKeyCount(countKey);
        Assert.False(playerVariable.HasShowingShareDialogCountReachedMaxCount());
    }
}
