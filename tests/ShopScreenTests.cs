/*
 * Drives the shop screen and its top bar through their public callbacks and checks the resulting
 * labels, panels, bars and saved values. Each test builds a fresh screen with Open, which loads
 * the scene, stores the player's experience in PlayerPrefs and then calls OnShow. The constructor
 * clears the static state the screen reads: PlayerPrefs, coin funds, the selection lock, the game
 * mode and the requested screen. Tests then call selection, paging, unlock, staging and upgrade
 * callbacks in the order a player would. They assert on what those calls leave behind.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// PlayerPrefs, the funds and the UFE class are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopScreenTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one. Every test
    /// starts with no saved levels or experience, zero coins, paging enabled and versus mode.
    /// </summary>
    public ShopScreenTests()
    {
        PlayerPrefs.DeleteAll();
        SIS.DBManager.SetFunds("coins", 0);
        ShopScreen.lockSelection = false;
        UFE.gameMode = GameMode.VersusMode;
        UFE.requestedScreen = null;
    }

    /// <summary>
    /// Experience is written after the scene loads but before OnShow. The first test expects the
    /// top bar to show the stored value (250) once the screen is shown.
    /// </summary>
    private static ShopScreen Open(int exp)
    {
        ShopScreen screen = ShopScene.Load();
        PlayerPrefs.SetInt(UFE.config.playerExperience.expKey, exp);
        screen.OnShow();
        return screen;
    }

    /// <summary>
    /// FindChild looks only among the portrait's direct children for one named LockImage. Whether
    /// that child is active tells a locked slot from an open one.
    /// </summary>
    private static GameObject LockImage(ShopScreen screen, int slot)
    {
        return screen.characters[slot].transform.FindChild("LockImage").gameObject;
    }

    [Fact]
    public void OpeningShowsTopBarCanvasLabelsFirstFighterAndPortraits()
    {
        // Coins are set before opening so the top bar's coin label shows 40 when the screen is
        // shown.
        SIS.DBManager.SetFunds("coins", 40);
        ShopScreen screen = Open(250);
        ShopTopBar topBar = screen.GetComponent<ShopTopBar>();

        Assert.Equal("250", topBar.expText.text);
        Assert.Equal("40", topBar.coinText.text);
        Assert.False(topBar.iapShopPanel.activeSelf);
        Assert.Equal(RenderMode.ScreenSpaceCamera, screen.canvas.renderMode);
        Assert.Same(screen.characterSelectionCamara, screen.canvas.worldCamera);
        Assert.Equal("Back", screen.backText.text);
        Assert.Equal("Combo Power", screen.comboPowerText.text);
        Assert.Equal("KAI", screen.characterNameText.text);
        Assert.Same(UFE.config.characters[4].profilePictureSmall, screen.characters[4].sprite.texture);
        // Slot 1 is expected unlocked (white, no lock image) and slot 2 locked (gray, lock image
        // shown).
        Assert.Equal(Color.white, screen.characters[1].color);
        Assert.False(LockImage(screen, 1).activeSelf);
        Assert.Equal(Color.gray, screen.characters[2].color);
        Assert.True(LockImage(screen, 2).activeSelf);
    }

    [Fact]
    public void LockSelectionOpensOnPlayerOnesFighterWithoutPaging()
    {
        // With the lock on, the screen opens on player one's fighter. Index 3 is expected to be
        // LENA, and both paging buttons are hidden.
        ShopScreen.lockSelection = true;
        UFE.GetPlayer1().characterIndex = 3;
        ShopScreen screen = Open(0);

        Assert.Equal("LENA", screen.characterNameText.text);
        Assert.False(screen.nextButton.activeSelf);
        Assert.False(screen.previousButton.activeSelf);

        // Shown again unlocked, paging works again.
        ShopScreen.lockSelection = false;
        // Showing the screen again re-reads the lock flag. On the first page only the next button
        // comes back.
        screen.OnShow();
        Assert.True(screen.nextButton.activeSelf);
        Assert.False(screen.previousButton.activeSelf);
    }

    [Fact]
    public void PagingShowsOnePageAndStaysInRange()
    {
        ShopScreen screen = Open(0);

        // The second call is already past the last page. The test expects page 1 to stay shown
        // with next hidden, so paging is clamped rather than wrapping.
        screen.NextPageButtonCallback();
        screen.NextPageButtonCallback();
        Assert.False(screen.characterPages[0].activeSelf);
        Assert.True(screen.characterPages[1].activeSelf);
        Assert.False(screen.nextButton.activeSelf);
        Assert.True(screen.previousButton.activeSelf);

        screen.PreviousPageButtonCallback();
        screen.PreviousPageButtonCallback();
        Assert.True(screen.characterPages[0].activeSelf);
        Assert.False(screen.characterPages[1].activeSelf);
        Assert.True(screen.nextButton.activeSelf);
        Assert.False(screen.previousButton.activeSelf);
    }

    [Fact]
    public void SelectingShowsNameModelPanelsBarsStarsAndPrices()
    {
        ShopScreen screen = Open(0);

        // Fighter 2 is still locked, so the unlock panel shows its prices instead of the upgrade
        // panel.
        screen.TrySelectCharacter(2);
        Assert.Equal("DAX", screen.characterNameText.text);
        Assert.True(screen.characterSelectionControl.characterModels[2].activeSelf);
        Assert.False(screen.characterSelectionControl.characterModels[0].activeSelf);
        Assert.True(screen.unlockPanel.activeSelf);
        Assert.False(screen.upgradePanel.activeSelf);
        Assert.Equal("700", screen.expPriceText.text);
        Assert.Equal("70", screen.coinPriceText.text);

        // Fighter 1 is already unlocked. With nothing staged, the current and upgrade bars match,
        // and decrease is disabled.
        screen.TrySelectCharacter(1);
        Assert.False(screen.unlockPanel.activeSelf);
        Assert.True(screen.upgradePanel.activeSelf);
        ShopScreen.UpgradeStatGUI strength = screen.upgradeStatGUI[0];
        Assert.Equal(0.45f, strength.currentBar.fillAmount, 4);
        Assert.Equal(0.45f, strength.upgradeBar.fillAmount, 4);
        Assert.Equal(0.75f, strength.maxBar.fillAmount, 4);
        // Technique is inverted: value 5.5 of 10 fills 0.45.
        Assert.Equal(0.45f, screen.upgradeStatGUI[2].currentBar.fillAmount, 4);
        Assert.Equal("100", strength.priceText.text);
        Assert.Equal("100", screen.upgradeStatGUI[3].priceText.text);
        Assert.False(strength.decreaseButton.interactable);
        // With no upgrades saved, the first star is white and the second is dimmed to gray 100.
        Assert.Equal(Color.white, screen.stars[0].color);
        Assert.Equal((Color)new Color32(100, 100, 100, 255), screen.stars[1].color);
    }

    [Fact]
    public void RosterFollowsGameMode()
    {
        ShopScreen screen = Open(0);
        // The slot number passed to TrySelectCharacter indexes the current mode's roster list. In
        // story mode slot 0 picks fighter 5 (SUKI), and in versus mode it picks fighter 3 (LENA).
        UFE.config.storyMode.selectableCharactersInStoryMode = new List<int> { 5, 4 };
        UFE.config.storyMode.selectableCharactersInVersusMode = new List<int> { 3, 2 };

        UFE.gameMode = GameMode.StoryMode;
        screen.TrySelectCharacter(0);
        Assert.Equal("SUKI", screen.characterNameText.text);
        UFE.gameMode = GameMode.VersusMode;
        screen.TrySelectCharacter(0);
        Assert.Equal("LENA", screen.characterNameText.text);
        // Training room uses no roster list, so slot 0 is config fighter 0, KAI.
        UFE.gameMode = GameMode.TrainingRoom;
        screen.TrySelectCharacter(0);
        Assert.Equal("KAI", screen.characterNameText.text);
    }

    [Fact]
    public void UnlockingWithExpSpendsItOrShowsNotEnoughExp()
    {
        ShopScreen screen = Open(1000);
        screen.TrySelectCharacter(2);

        // Paying 700 of 1000 experience leaves 300. The fighter then switches to the upgrade panel
        // and its portrait loses the lock.
        screen.UnlockButtonCallback("exp");
        Assert.Equal(300, UFE.config.playerExperience.GetExp());
        Assert.Equal("300", screen.GetComponent<ShopTopBar>().expText.text);
        Assert.True(UFE.config.playerVariable.IsCharacterUnlocked(2));
        Assert.True(screen.upgradePanel.activeSelf);
        Assert.Equal(Color.white, screen.characters[2].color);
        Assert.False(LockImage(screen, 2).activeSelf);

        // With 300 experience left, fighter 3's unlock is expected to fail. Nothing is spent, and
        // the not-enough panel replaces the main panel.
        screen.TrySelectCharacter(3);
        screen.UnlockButtonCallback("exp");
        Assert.Equal(300, UFE.config.playerExperience.GetExp());
        Assert.False(UFE.config.playerVariable.IsCharacterUnlocked(3));
        Assert.True(screen.notEnoughExpPanel.activeSelf);
        Assert.False(screen.allPanel.activeSelf);
    }

    [Fact]
    public void UnlockingWithCoinsSpendsThemOrShowsNotEnoughCoins()
    {
        ShopScreen screen = Open(0);
        screen.TrySelectCharacter(2);

        // Zero coins cannot pay the price of 70, so the fighter stays locked.
        screen.UnlockButtonCallback("coin");
        Assert.False(UFE.config.playerVariable.IsCharacterUnlocked(2));
        Assert.True(screen.notEnoughCoinPanel.activeSelf);

        // With 100 coins the same call succeeds and leaves 100 - 70 = 30.
        SIS.DBManager.SetFunds("coins", 100);
        screen.UnlockButtonCallback("coin");
        Assert.Equal(30, SIS.DBManager.GetFunds("coins"));
        Assert.Equal("30", screen.GetComponent<ShopTopBar>().coinText.text);
        Assert.True(UFE.config.playerVariable.IsCharacterUnlocked(2));
    }

    [Fact]
    public void StagingStepsToMaxAndBack()
    {
        ShopScreen screen = Open(1000);
        ShopScreen.UpgradeStatGUI strength = screen.upgradeStatGUI[0];

        // One staged step costs 100 and the next costs 200. The upgrade bar moves to 0.5 while the
        // current bar stays at the committed level.
        screen.IncreaseStatButtonCallback(0);
        Assert.Equal("100", screen.totalSpendingExpText.text);
        Assert.Equal("200", strength.priceText.text);
        Assert.Equal(0.5f, strength.upgradeBar.fillAmount, 4);
        Assert.Equal(0.4f, strength.currentBar.fillAmount, 4);
        Assert.True(screen.upgradeButton.interactable);
        // Two more steps total 100 + 200 + 300 = 600. That reaches the last level, so the price
        // reads MAX and increase is disabled.
        screen.IncreaseStatButtonCallback(0);
        screen.IncreaseStatButtonCallback(0);
        Assert.Equal("600", screen.totalSpendingExpText.text);
        Assert.Equal("MAX", strength.priceText.text);
        Assert.False(strength.increaseButton.interactable);

        // Stepping back refunds the last step (600 - 300 = 300) and shows 300 again as the next
        // price.
        screen.DecreaseStatButtonCallback(0);
        Assert.Equal("300", screen.totalSpendingExpText.text);
        Assert.Equal("300", strength.priceText.text);
        Assert.True(strength.increaseButton.interactable);
        screen.DecreaseStatButtonCallback(0);
        // Back at zero staged, decrease and apply are both disabled.
        screen.DecreaseStatButtonCallback(0);
        Assert.Equal("0", screen.totalSpendingExpText.text);
        Assert.False(strength.decreaseButton.interactable);
        Assert.False(screen.upgradeButton.interactable);
    }

    [Fact]
    public void ComboPowerStepsBothComboStats()
    {
        ShopScreen screen = Open(1000);

        // Stat 3 is combo power, so one step raises both combo stats' staged value together.
        screen.IncreaseStatButtonCallback(3);
        Assert.Equal("100", screen.totalSpendingExpText.text);
        Assert.Equal("200", screen.upgradeStatGUI[3].priceText.text);
        Assert.Equal(2, UFE.config.characters[0].upgradingPowerCombo1.upgradeTemp);
        Assert.Equal(2, UFE.config.characters[0].upgradingPowerCombo2.upgradeTemp);
    }

    [Fact]
    public void OverBudgetTurnsTotalRedUntilBackWithinBudget()
    {
        ShopScreen screen = Open(250);

        // Two steps cost 100 + 200 = 300, which is more than the 250 held. The total turns red and
        // apply is blocked.
        screen.IncreaseStatButtonCallback(1);
        screen.IncreaseStatButtonCallback(1);
        Assert.Equal(Color.red, screen.totalSpendingExpText.color);
        Assert.False(screen.upgradeButton.interactable);

        // Dropping to 100, within the 250 budget, turns the total white and enables apply again.
        screen.DecreaseStatButtonCallback(1);
        Assert.Equal(Color.white, screen.totalSpendingExpText.color);
        Assert.True(screen.upgradeButton.interactable);
    }

    [Fact]
    public void ApplyingCommitsAndChargesTheStagedLevels()
    {
        ShopScreen screen = Open(1000);
        // The staged steps cost 100 + 200 for strength and 100 for combo power, 400 in all.
        // Applying leaves 1000 - 400 = 600.
        screen.IncreaseStatButtonCallback(0);
        screen.IncreaseStatButtonCallback(0);
        screen.IncreaseStatButtonCallback(3);

        screen.UpgradeButtonCallback();
        Assert.Equal(600, UFE.config.playerExperience.GetExp());
        Assert.Equal("600", screen.GetComponent<ShopTopBar>().expText.text);
        Assert.Equal("0", screen.totalSpendingExpText.text);
        Assert.False(screen.upgradeButton.interactable);
        // After commit the next strength step costs 300, and the current bar catches up with the
        // upgrade bar at 0.6.
        Assert.Equal("300", screen.upgradeStatGUI[0].priceText.text);
        Assert.Equal(0.6f, screen.upgradeStatGUI[0].currentBar.fillAmount, 4);
        Assert.Equal(0.6f, screen.upgradeStatGUI[0].upgradeBar.fillAmount, 4);

        // The bought levels are saved: a new start shows them.
        screen = Open(600);
        // The fresh screen reads the committed levels back from PlayerPrefs.
        Assert.Equal(0.6f, screen.upgradeStatGUI[0].currentBar.fillAmount, 4);
        Assert.Equal(0.3f, screen.upgradeStatGUI[3].currentBar.fillAmount, 4);
    }

    [Fact]
    public void LastLevelShowsMaxAndStarsFollowLevels()
    {
        // Saved levels use keys of the form Name_stat_level. Level 2 on every stat is expected to
        // light the second star but not the third.
        string[] stats = { "strength", "speed", "technique", "combo1", "combo2" };
        foreach (string stat in stats)
            PlayerPrefs.SetInt("Kai_" + stat + "_level", 2);
        PlayerPrefs.SetInt("Mira_strength_level", 3);
        ShopScreen screen = Open(0);
        Assert.Equal(Color.white, screen.stars[1].color);
        Assert.NotEqual(Color.white, screen.stars[2].color);

        // Raising every stat to 3 and reselecting re-reads the keys, which lights the third star.
        foreach (string stat in stats)
            PlayerPrefs.SetInt("Kai_" + stat + "_level", 3);
        screen.TrySelectCharacter(0);
        Assert.Equal(Color.white, screen.stars[2].color);

        // Fighter 1's strength is at its last level (3). The price reads MAX and the increase
        // button is hidden, not just disabled.
        screen.TrySelectCharacter(1);
        Assert.Equal("MAX", screen.upgradeStatGUI[0].priceText.text);
        Assert.False(screen.upgradeStatGUI[0].increaseButton.gameObject.activeSelf);
    }

    [Fact]
    public void PurchaseShopHidesTheShopUntilClosed()
    {
        ShopScreen screen = Open(0);
        ShopTopBar topBar = screen.GetComponent<ShopTopBar>();

        // Opening the purchase panel hides the shop's main panel, and closing it brings the main
        // panel back.
        topBar.OpenIAPShop();
        Assert.True(topBar.iapShopPanel.activeSelf);
        Assert.False(screen.allPanel.activeSelf);
        topBar.CloseIAPShop();
        Assert.False(topBar.iapShopPanel.activeSelf);
        Assert.True(screen.allPanel.activeSelf);

        // Hiding the screen while the purchase panel is open also closes that panel.
        topBar.OpenIAPShop();
        screen.OnHide();
        Assert.False(topBar.iapShopPanel.activeSelf);
    }

    [Fact]
    public void LeavingAsksTheEngineForTheNextScreen()
    {
        ShopScreen screen = Open(0);

        // Back requests the main menu. The story continue call requests a screen whose name
        // contains ConversationAfterBattleScreen.
        screen.backButtonCallback();
        Assert.Equal("main menu", UFE.requestedScreen);
        screen.GoToStoryModeContinueScreen();
        Assert.Contains("ConversationAfterBattleScreen", UFE.requestedScreen);
    }
}
