/*
 * Runs the character shop screen, where the player pages through character portraits, unlocks a
 * locked character with exp or coins, and stages stat upgrades before paying for them. OnShow sets
 * up the canvas and the top bar, then calls TrySelectCharacter, which makes a character current,
 * clears every staged upgrade and redraws the panels, bars and buttons. The increase and decrease
 * callbacks move a staged level on the character's UpgradingStat objects and keep a running exp
 * total. UpgradeButtonCallback commits every staged level and deducts that total. Bars show each
 * stat as a fraction of the configured maximum: technique is inverted, and combo power averages
 * two stats.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ShopScreen : UFEScreen
{
    /// <summary>
    /// The values follow the statNumber order that the increase and decrease callbacks and
    /// upgradeStatGUI use: 0 strength, 1 speed, 2 technique, 3 combo power.
    /// </summary>
    private enum StatNumber
    {
        Strength = 0, Speed = 1, Technique = 2, ComboPower = 3
    }

    /// <summary>
    /// Static, so it keeps its value across shows and instances. When true, OnShow selects player
    /// 1's character and hides both page buttons.
    /// </summary>
    public static bool lockSelection;
    private int selectedCharacterIndex;
    public GameObject namePanel, unlockPanel, allPanel;
    public Text unlockNameText;
    public GameObject upgradePanel, buyUpgradePanel;
    public GameObject notEnoughExpPanel;
    public GameObject notEnoughCoinPanel;
    public Text expPriceText, coinPriceText;
    public Text backText, shopText;
    public Text characterNameText;
    public Text strengthText, speedText, techniqueText, comboPowerText, averageText;

    public Button[] upgradeStrengthButton;
    public Button[] upgradeSpeedButton;
    public Button[] upgradeTechniqueButton;
    public Button[] upgradeComboPowerButton;

    public StatBar[] statBars;
    /// <summary>
    /// Index into GetSelectableCharacters(), set by TrySelectCharacter and read by the unlock code
    /// and GetCurrentSelectedCharacter.
    /// </summary>
    private int characterIndex;
    /// <summary>
    /// Copied from UFE.config in OnShow. It supplies the denominators for every bar fraction, so it
    /// must be set before any bar is drawn.
    /// </summary>
    private MaxStatValue statMaxValue;
    public Camera characterSelectionCamara;
    public CharacterSelectionControl characterSelectionControl;

    /// <summary>
    /// Fetched in OnShow. UpdateAllText and OnHide dereference it, so they depend on OnShow having
    /// run first.
    /// </summary>
    private ShopTopBar shopTopBar;

    /// <summary>
    /// UpdateStars colors entries 0 to 2, so at least three images are needed.
    /// </summary>
    public Image[] stars;

    public UpgradeConfirmationPanel upgradeConfirmationPanel;

    /// <summary>
    /// Assigned from outside; backButtonCallback invokes it only when it is non-null.
    /// </summary>
    public Action backButtonActionCallback;

    [Serializable]
    public class UpgradeConfirmationPanel
    {
        public GameObject panel;
        public Text message;
        public Image expIcon, coinIcon;
        public Text price;

        [HideInInspector] public UpgradeMethod upgradeMethod;
        /// <summary>
        /// Stored by ShowUpgradeConfirmationPanel and run by upgradeButtonCallback when the player
        /// confirms.
        /// </summary>
        [HideInInspector] public Action upgradeCallback;
    }

    public enum UpgradeMethod
    {
        ByExp = 0, ByCoin = 1
    }

    [Serializable]
    public class UpgradeStatGUI 
    {
        public Image currentBar;
        public Image upgradeBar;
        public Image maxBar;
        public Button increaseButton;
        public Button decreaseButton;
        public Text priceText;

        [HideInInspector] public UpgradingStat[] stats;
    }

    /// <summary>
    /// Zero-based index of the visible entry in characterPages, kept between 0 and maxPage - 1 by
    /// the page callbacks.
    /// </summary>
    private int page;
    public int maxPage = 4;
    public Image[] characters;
    public GameObject[] characterPages;
    public GameObject nextButton, previousButton;

    /// <summary>
    /// Set only by TrySelectCharacter. Most update methods dereference it, so a character must be
    /// selected before they run.
    /// </summary>
    private CharacterInfo currentCharacterInfo;

    private UpgradeStatValueTemp upgradeStatValueTemp;

    /// <summary>
    /// Expected to hold four rows in StatNumber order; UpdateStatBars and UpdateUpgradeButtons
    /// index 0 to 3 directly.
    /// </summary>
    public UpgradeStatGUI[] upgradeStatGUI;

    private int strengthUpgradeTemp;
    private int speedUpgradeTemp;
    private int techniqueUpgradeTemp;
    private int comboPowerUpgradeTemp;

    private struct UpgradeStatValueTemp
    {
        public int strengthUpgradeLevel;
        public int speedUpgradeLevel;
        public int techniqueUpgradeLevel;
        public int comboPowerUpgradeLevel;
    }

    public Text totalSpendingExpText;
    /// <summary>
    /// Running exp cost of the upgrades staged so far. It returns to 0 when a character is selected
    /// and after a commit.
    /// </summary>
    private int totalSpendingExp;
    public int testExp;
    public Button upgradeButton;

    /// <summary>
    /// Order matters here: shopTopBar is fetched before UpdateAllText uses it, and statMaxValue is
    /// read before TrySelectCharacter draws the bars.
    /// </summary>
    public override void OnShow ()
    {
        base.OnShow ();
        numberCountingAnimation = GetComponent <NumberCountingAnimation> ();
        shopTopBar = GetComponent <ShopTopBar> ();

        shopTopBar.InitIAPShopScreen();
        // Opening the in-app purchase shop hides the whole shop UI, and closing it shows the UI
        // again.
        shopTopBar.SetOpenIAPShopScreenCallback(() => {allPanel.SetActive(false);});
        shopTopBar.SetCloseIAPShopScreenCallback(() => 
        {
            allPanel.SetActive(true);
            Debug.Log("enable upgrade panel");
        });
        // The canvas is switched to screen-space-camera mode on characterSelectionCamara. A
        // matchWidthOrHeight of 1 makes the CanvasScaler scale by screen height only.
        if (canvas)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = characterSelectionCamara;
            canvas.GetComponent <GraphicRaycaster> ().ignoreReversedGraphics = false;
            canvas.gameObject.GetComponent <CanvasScaler> ().matchWidthOrHeight = 1.0f;
        } 
        else 
        {
            Debug.Log("no canvas");
        }
        statMaxValue = UFE.config.maxStatValue;

        UpdateAllText();

        // When free, the screen starts on character 0 with paging enabled. When locked, it starts
        // on player 1's current character with both page buttons hidden.
        if (!lockSelection) 
        {
            TrySelectCharacter (0);
            UpdatePageButton();
        }
        else
        {
            TrySelectCharacter(UFE.GetPlayer1().characterIndex);
            nextButton.SetActive(false);
            previousButton.SetActive(false);
        }
        UpdateCharacterPortraits();
    }

    /// <summary>
    /// Activates only the page whose index equals page and deactivates every other page.
    /// </summary>
    private void UpdateCharacterPage()
    {
        for (int i = 0; i != characterPages.Length; i++)
        {
            if (i == page)
            {
                characterPages[i].SetActive(true);
            }
            else
            {
                characterPages[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// With the default maxPage of 4: page 0 shows only next, page 3 shows only previous, and pages
    /// 1 and 2 show both buttons.
    /// </summary>
    private void UpdatePageButton()
    {
        if (page == 0)
        {
            nextButton.SetActive(true);
            previousButton.SetActive(false);
        }
        else if (page == maxPage - 1)
        {
            nextButton.SetActive(false);
            previousButton.SetActive(true);
        }
        else
        {
            nextButton.SetActive(true);
            previousButton.SetActive(true);
        }
    }

    /// <summary>
    /// Clamps at the last page. For example, with maxPage 4 and page 3, the increment gives 4,
    /// which is set back to 3.
    /// </summary>
    public void NextPageButtonCallback()
    {
        page++;
        if (page >= maxPage -1)
        {
            page = maxPage - 1;
        }

        UpdateCharacterPage();
        UpdatePageButton();

        UpdateCharacterPortraits();
    }

    /// <summary>
    /// Clamps at 0, so pressing previous on the first page leaves page at 0.
    /// </summary>
    public void PreviousPageButtonCallback()
    {
        page--;
        if (page <= 0)
        {
            page = 0;
        }

        UpdateCharacterPage();
        UpdatePageButton();

        UpdateCharacterPortraits();
    }

    /// <summary>
    /// Fills portrait slots up to the shorter of the selectable list and the characters array; any
    /// extra slots are left as they are. Each slot gets a new Sprite covering the whole
    /// profilePictureSmall texture, then a white or gray tint depending on unlock state.
    /// </summary>
    void UpdateCharacterPortraits()
    {
        CharacterInfo[] allCharacter = GetSelectableCharacters();
        for (int i = 0; i < allCharacter.Length && i < characters.Length; i++)
        {
            characters[i].gameObject.SetActive(true);

            characters[i].sprite = Sprite.Create(allCharacter[i].profilePictureSmall,
                new Rect(0, 0, allCharacter[i].profilePictureSmall.width, allCharacter[i].profilePictureSmall.height),
                new Vector2(0.5f * allCharacter[i].profilePictureSmall.width, 
                            0.5f * allCharacter[i].profilePictureSmall.height));
            // Each portrait needs a child named LockImage. Transform.FindChild returns null when
            // no child matches, and .gameObject would then throw.
            GameObject lockImage = characters[i].transform.FindChild("LockImage").gameObject;
            // Unlock state is looked up by slot index i, which is also the index into the
            // selectable list.
            if (playerVariable.IsCharacterUnlocked(i))
            {
                characters[i].color = Color.white;
                lockImage.SetActive(false);
            }
            else
            {
                characters[i].color = Color.gray;
                lockImage.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Also closes the in-app purchase shop through the top bar, so it does not stay open after the
    /// screen is hidden.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        shopTopBar.CloseIAPShop();
    }

    public void SetLockCharacterSelection(int characterIndex)
    {
        
    }

    /// <summary>
    /// Chooses the character list by game mode: story mode and training room have their own lists,
    /// and any other mode uses the versus list. It is virtual, so a subclass can supply a different
    /// list.
    /// </summary>
    public virtual CharacterInfo[] GetSelectableCharacters()
    {
        if (UFE.gameMode == GameMode.StoryMode) {
            return UFE.GetStoryModeSelectableCharacters();
        } else if (UFE.gameMode == GameMode.TrainingRoom) {
            return UFE.GetTrainingRoomSelectableCharacters();
        } else {
            return UFE.GetVersusModeSelectableCharacters();
        }
    }

    /// <summary>
    /// Shows exactly one of the unlock and upgrade panels. Prices are written only for a locked
    /// character.
    /// </summary>
    private void UpdateUnlockingCharacter() 
    {
        if (playerVariable.IsCharacterUnlocked (characterIndex)) 
        {
            unlockPanel.SetActive (false);
            upgradePanel.SetActive (true);
            Debug.Log(currentCharacterInfo.name + " is unlocked.");
        }
        else 
        {
            unlockPanel.SetActive (true);
            upgradePanel.SetActive (false);
            Debug.Log(currentCharacterInfo.name + " is locked.");
            expPriceText.text = currentCharacterInfo.expForUnlocking.ToString();
            coinPriceText.text = currentCharacterInfo.coinForUnlocking.ToString();
        }
    }

    /// <summary>
    /// Only the exact strings "exp" and "coin" have any effect. The balance must be at least the
    /// price, so spending down to exactly zero is allowed. Example: with 500 exp and a price of
    /// 300, the balance becomes 200 and the character unlocks. Then the panels, the top-bar numbers
    /// and the portraits are refreshed. A short balance hides the main UI and shows the matching
    /// not-enough panel.
    /// </summary>
    public void UnlockButtonCallback(string upgradeMethod)
    {
        
        CharacterInfo[] allCharacter = GetSelectableCharacters();
        CharacterInfo selectedCharacter = allCharacter[characterIndex];
        if (upgradeMethod.Equals("exp"))
        {
            if (playerExperience.GetExp() >= selectedCharacter.expForUnlocking)
            {
                playerExperience.DecreaseExp(selectedCharacter.expForUnlocking);
                playerVariable.UnlockCharacter(characterIndex);

                UpdateUnlockingCharacter();
                UpdateAllText();

                UpdateCharacterPortraits();
            }
            else if (playerExperience.GetExp() < selectedCharacter.expForUnlocking)
            {
                ShowNotEnoughExpPanel();
            }
        }
        else if (upgradeMethod.Equals("coin"))
        {
            if (GetCoin() >= selectedCharacter.coinForUnlocking)
            {
                // Reads the coin funds again and writes back the old balance minus the unlock
                // price under the same "coins" key.
                SIS.DBManager.SetFunds("coins", SIS.DBManager.GetFunds("coins") - selectedCharacter.coinForUnlocking); 
                playerVariable.UnlockCharacter(characterIndex);

                UpdateUnlockingCharacter();
                UpdateAllText();

                UpdateCharacterPortraits();
            }
            else if (GetCoin() < selectedCharacter.coinForUnlocking)
            {
                ShowNotEnoughCoinPanel();
            }
        }
    }

    /// <summary>
    /// After the base update, sets each fixed label from the current language table.
    /// </summary>
    public override void UpdateLanguage ()
    {
        base.UpdateLanguage();

        SetTextLanguage(backText, currentLanguage.back);
        SetTextLanguage(shopText, currentLanguage.upgradeShop);
        SetTextLanguage(strengthText, currentLanguage.strength);
        SetTextLanguage(speedText, currentLanguage.speed);
        SetTextLanguage(techniqueText, currentLanguage.technique);
        SetTextLanguage(comboPowerText, currentLanguage.comboPower);
        SetTextLanguage(averageText, currentLanguage.average);
    }

    
    private int GetCoin()
    {
		// Reads the current balance stored under the "coins" key.
		return SIS.DBManager.GetFunds("coins");
    }

    private void UpdateAllText() 
    {
        // Updates only the top bar's numbers; no other text on the screen changes here.
        shopTopBar.RefreshNumber();
    }

    

    /// <summary>
    /// Applies the local delegate to the four rows in order. Each row is judged max-level by its
    /// first stat only. A maxed row hides both buttons and shows MAX. Otherwise the row shows a
    /// disabled decrease button, an enabled increase button, and a price equal to the sum of each
    /// stat's next-level exp.
    /// </summary>
    void UpdateUpgradeButtons()
    {
        Action <UpgradeStatGUI, UpgradingStat[]> updateButton = delegate(UpgradeStatGUI statGUI, UpgradingStat[] stats)
        {
            if (stats[0].isMaxLevel())
            {
                statGUI.decreaseButton.gameObject.SetActive(false);
                statGUI.increaseButton.gameObject.SetActive(false);
                statGUI.priceText.text = "MAX";
            }
            else
            {
                statGUI.decreaseButton.gameObject.SetActive(true);
                DisableButton(statGUI.decreaseButton);
                statGUI.increaseButton.gameObject.SetActive(true);
                EnableButton(statGUI.increaseButton);

                int price = 0;
                foreach (UpgradingStat stat in stats)
                {
                    price+= stat.GetExpOfNextLevel();
                    Debug.Log("stat: " + stat.name + " exp: " + price);
                }
                statGUI.priceText.text = price.ToString();
            }
        };

        updateButton(upgradeStatGUI[0], new UpgradingStat[] {currentCharacterInfo.upgradingStrength});
        updateButton(upgradeStatGUI[1], new UpgradingStat[] {currentCharacterInfo.upgradingSpeed});
        updateButton(upgradeStatGUI[2], new UpgradingStat[] {currentCharacterInfo.upgradingTechnique});
        // Combo power passes both combo stats, so its price is their sum. For example, 120 + 80
        // shows as 200.
        updateButton(upgradeStatGUI[3], new UpgradingStat[] {currentCharacterInfo.upgradingPowerCombo1, currentCharacterInfo.upgradingPowerCombo2});
    }

    public virtual void GoToMainMenuScreen() {
        UFE.StartMainMenuScreen();
    }

    public void backButtonCallback()
    {
        // The callback runs only when one has been assigned.
        if (backButtonActionCallback != null)
        {
            Debug.Log("callback != null");
            backButtonActionCallback();
        }
        Debug.Log("callback == null");
    }

    public void GoToStoryModeContinueScreen() {
        // Starts the after-battle conversation for the current story battle, using the configured
        // default fade duration.
        UFE.StartStoryModeConversationAfterBattleScreen(UFE.storyMode.currentBattleInformation.conversationAfterBattle, UFE.config.gameGUI.defaultFadeDuration);
    }
    
    /// <summary>
    /// Hides the main UI panel; nothing in this code shows it again.
    /// </summary>
    private void ShowNotEnoughExpPanel()
    {
        allPanel.SetActive(false);
        notEnoughExpPanel.SetActive(true);
    }

    private void ShowNotEnoughCoinPanel()
    {
        allPanel.SetActive(false);
        notEnoughCoinPanel.SetActive(true);
    }

    public void TestButton()
    {
        Debug.Log("Test Button");
    }

    /// <summary>
    /// Also turns the text back to white, which clears the red over-budget color that
    /// IncreaseStatButtonCallback can set.
    /// </summary>
    private void ResetTotalSpendingExp() 
    {
        totalSpendingExp = 0;
        totalSpendingExpText.text = totalSpendingExp.ToString();
        totalSpendingExpText.color = Color.white;
    }

    private void ResetStatTemp()
    {
    }

    /// <summary>
    /// Commits the staged level on all five stats, then refreshes everything. DecreaseExp must run
    /// before ResetTotalSpendingExp, because the reset sets the amount to deduct back to 0.
    /// UpdateStatBars also pulls each upgrade bar back to the new current level.
    /// </summary>
    public void UpgradeButtonCallback()
    {
        currentCharacterInfo.upgradingStrength.Upgrade();
        currentCharacterInfo.upgradingSpeed.Upgrade();
        currentCharacterInfo.upgradingTechnique.Upgrade();
        currentCharacterInfo.upgradingPowerCombo1.Upgrade();
        currentCharacterInfo.upgradingPowerCombo2.Upgrade();

        UpdateUpgradeButtons();
        playerExperience.DecreaseExp(totalSpendingExp);
        UpdateAllText();
        UpdateStatBars();
        ResetTotalSpendingExp();
        DisableButton(upgradeButton);
    }

    /// <summary>
    /// statNumber picks the row (0 to 3). The decrease button is enabled first, since a step is now
    /// staged. exp comes from GetIncreaseExpTemp and is shown as the row's price; price comes from
    /// GetActualSpendingExp and is added to the running total. Any other statNumber leaves the stat
    /// and max arrays null.
    /// </summary>
    public void IncreaseStatButtonCallback(int statNumber)
    {
        int exp = 0;
        int price = 0;
        double[] maxValue = null;
        UpgradingStat[] upgradingStats = null;
        EnableButton(upgradeStatGUI[statNumber].decreaseButton);

        #region create data
        if (statNumber == 0)
        {
            exp = currentCharacterInfo.upgradingStrength.GetIncreaseExpTemp();
            price = currentCharacterInfo.upgradingStrength.GetActualSpendingExp();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingStrength};
            maxValue = new double[] {statMaxValue.maxStrength};
        }
        else if (statNumber == 1)
        {
            exp = currentCharacterInfo.upgradingSpeed.GetIncreaseExpTemp();
            price = currentCharacterInfo.upgradingSpeed.GetActualSpendingExp();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingSpeed};
            maxValue = new double[] {statMaxValue.maxSpeed};
        }
        else if (statNumber == 2)
        {
            exp = currentCharacterInfo.upgradingTechnique.GetIncreaseExpTemp();
            price = currentCharacterInfo.upgradingTechnique.GetActualSpendingExp();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingTechnique};
            maxValue = new double[] {statMaxValue.maxTechnique};
        }
        else if (statNumber == 3)
        {
            exp = currentCharacterInfo.upgradingPowerCombo1.GetIncreaseExpTemp() +
                  currentCharacterInfo.upgradingPowerCombo2.GetIncreaseExpTemp();
            price = currentCharacterInfo.upgradingPowerCombo1.GetActualSpendingExp() + 
                  currentCharacterInfo.upgradingPowerCombo2.GetActualSpendingExp();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingPowerCombo1, currentCharacterInfo.upgradingPowerCombo2};
            maxValue = new double[] {statMaxValue.maxComboPower1, statMaxValue.maxComboPower2};
        }
        #endregion
        totalSpendingExp += price;
        totalSpendingExpText.text = totalSpendingExp.ToString();

        UpdateTempUpgradeBar(statNumber, upgradingStats, maxValue);
        upgradeStatGUI[statNumber].priceText.text = exp.ToString();
        Debug.Log("total spending exp: " + totalSpendingExp);

        // Spending exactly the balance is allowed. Example: a total of 150 plus a price of 50
        // against a balance of 180 gives 200 > 180, so the button is disabled and the total turns
        // red.
        if (totalSpendingExp <= playerExperience.GetExp())
        {
            EnableButton(upgradeButton);
        }
        else 
        {
            DisableButton(upgradeButton);
            totalSpendingExpText.color = Color.red;
        }

        // A value of -1 or less from GetIncreaseExpTemp marks the row as having no further step:
        // the price shows MAX and the increase button is disabled.
        if (exp <= -1)
        {
            upgradeStatGUI[statNumber].priceText.text = "MAX";
            DisableButton(upgradeStatGUI[statNumber].increaseButton);
        }
    }

    /// <summary>
    /// Besides making the button non-interactable, sets the child label named "Text" to an alpha of
    /// 100/255, about 0.39. Every button passed in needs that child.
    /// </summary>
    void DisableButton (Button button)
    {
        button.interactable = false;
        Text text = button.transform.FindChild("Text").GetComponent <Text> ();
        Color c = text.color;
        c.a = 100.0f / 255.0f;
        text.color = c;
    }

    /// <summary>
    /// Restores full alpha (100/100 = 1) on the label that DisableButton faded.
    /// </summary>
    void EnableButton(Button button)
    {
        button.interactable = true;
        Text text = button.transform.FindChild("Text").GetComponent <Text> ();
        Color c = text.color;
        c.a = 100.0f / 100.0f;
        text.color = c;
    }

    /// <summary>
    /// Mirrors the increase path: the increase button is enabled again, and the exp from
    /// GetDecreaseExpTemp is subtracted from the running total. Example: a total of 200 with exp 50
    /// becomes 150. For combo power, the decrease lock comes from the first combo stat only.
    /// </summary>
    public void DecreaseStatButtonCallback(int statNumber)
    {
        int exp = 0;
        int price = 0;
        bool disableDecrease = false;
        double[] maxValue = null;
        UpgradingStat[] upgradingStats = null;
        EnableButton(upgradeStatGUI[statNumber].increaseButton);

        #region create data
        if (statNumber == 0)
        {
            exp = currentCharacterInfo.upgradingStrength.GetDecreaseExpTemp();
            price = currentCharacterInfo.upgradingStrength.GetActualSpendingExp();
            disableDecrease = currentCharacterInfo.upgradingStrength.GetDisableDecrease();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingStrength};
            maxValue = new double[] {statMaxValue.maxStrength};
        }
        else if (statNumber == 1)
        {
            exp = currentCharacterInfo.upgradingSpeed.GetDecreaseExpTemp();
            price = currentCharacterInfo.upgradingSpeed.GetActualSpendingExp();
            disableDecrease = currentCharacterInfo.upgradingSpeed.GetDisableDecrease();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingSpeed};
            maxValue = new double[] {statMaxValue.maxSpeed};
        }
        else if (statNumber == 2)
        {
            exp = currentCharacterInfo.upgradingTechnique.GetDecreaseExpTemp();
            price = currentCharacterInfo.upgradingTechnique.GetActualSpendingExp();
            disableDecrease = currentCharacterInfo.upgradingTechnique.GetDisableDecrease();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingTechnique};
            maxValue = new double[] {statMaxValue.maxTechnique};
        }
        else if (statNumber == 3)
        {
            exp = currentCharacterInfo.upgradingPowerCombo1.GetDecreaseExpTemp() +
                currentCharacterInfo.upgradingPowerCombo2.GetDecreaseExpTemp();
            price = currentCharacterInfo.upgradingPowerCombo1.GetActualSpendingExp() +
                currentCharacterInfo.upgradingPowerCombo2.GetActualSpendingExp();
            disableDecrease = currentCharacterInfo.upgradingPowerCombo1.GetDisableDecrease();
            upgradingStats = new UpgradingStat[] {currentCharacterInfo.upgradingPowerCombo1, currentCharacterInfo.upgradingPowerCombo2};
            maxValue = new double[] {statMaxValue.maxComboPower1, statMaxValue.maxComboPower2};
        }
        #endregion
        totalSpendingExp -= exp;
        totalSpendingExpText.text = totalSpendingExp.ToString();

        UpdateTempUpgradeBar(statNumber, upgradingStats, maxValue);
        upgradeStatGUI[statNumber].priceText.text = exp.ToString();
        Debug.Log("total spending exp: " + totalSpendingExp);

        // The white color and the enabled upgrade button return only once the total fits the
        // balance. Otherwise both keep the state set by the last increase.
        if (totalSpendingExp <= playerExperience.GetExp())
        {
            totalSpendingExpText.color = Color.white;
            EnableButton(upgradeButton);
        }

        // After this row's decrease button is disabled, the other rows are scanned. If none still
        // has an active, interactable decrease button, no staged step remains, so the upgrade
        // button is disabled.
        if (disableDecrease)
        {
            DisableButton(upgradeStatGUI[statNumber].decreaseButton);

            #region validation decreaseButton
            bool atLeastOneUpgradedStat = false;

            for (int i = 0; i != upgradeStatGUI.Length; i++)
            {
                if (upgradeStatGUI[i].decreaseButton.interactable && upgradeStatGUI[i].decreaseButton.gameObject.activeSelf)
                {
                    atLeastOneUpgradedStat = true;
                    break;
                }
            }

            if (!atLeastOneUpgradedStat)
            {
                DisableButton(upgradeButton);
            }
            #endregion
        }
    }

    void UpdateIncreaseButton(UpgradingStat[] stats, UpgradeStatGUI statGUI, int upgradeLevelTemp)
    {
        int price = 0;
        foreach (UpgradingStat stat in stats)
        {
            price += stat.GetExpOfNextLevel();
        }
        
        

        if (stats[0].GetUpgradableLevel() > 0 &&
            playerExperience.GetExp() >= price)
        {
            
        }
    }

    /// <summary>
    /// Sets only the row's upgradeBar, which previews the staged level. Row 3 divides the mean of
    /// the two combo values by the mean of the two maxima; for example, values 6 and 8 with maxima
    /// 10 and 20 give 7 / 15 ≈ 0.47. Row 2 is inverted as (max − value) / max, so with max 10 and
    /// value 4 the bar is 0.6. Other rows use value / max.
    /// </summary>
    private void UpdateTempUpgradeBar(int statNumber, UpgradingStat[] stats, double[] maxValue)
    {
        double actualValue = 0;
        double percentage = 0;

        if (statNumber == 3)
        {
            actualValue = (stats[0].GetValueByUpgradeTemp() + stats[1].GetValueByUpgradeTemp()) / 2;
            percentage = CalculatePercentageForStat(actualValue, ((maxValue[0] + maxValue[1]) / 2));
        }
        else if (statNumber == 2)
        {
            actualValue = maxValue[0] - stats[0].GetValueByUpgradeTemp();
            percentage = CalculatePercentageForStat(actualValue, maxValue[0]);
        }
        else 
        {
            actualValue = stats[0].GetValueByUpgradeTemp();
            percentage = CalculatePercentageForStat(actualValue, maxValue[0]);
        }

        SetValueForFilledBar(upgradeStatGUI[statNumber].upgradeBar, percentage);
    }

    /// <summary>
    /// Computes two fractions per row: one at the stat's max level for maxBar, and one at its
    /// current level for both currentBar and upgradeBar. Setting upgradeBar to the current level
    /// removes any staged preview. Each group of four fractions is averaged and passed to
    /// UpdateStars.
    /// </summary>
    private void UpdateStatBars()
    {
        #region get total value
        double totalStrength = currentCharacterInfo.upgradingStrength.GetMaxStatValue();
        double totalSpeed = currentCharacterInfo.upgradingSpeed.GetMaxStatValue();
        double totalTechnique = statMaxValue.maxTechnique - currentCharacterInfo.upgradingTechnique.GetMaxStatValue();
        double totalComboPower = (currentCharacterInfo.upgradingPowerCombo1.GetMaxStatValue() +
                                   currentCharacterInfo.upgradingPowerCombo2.GetMaxStatValue()) / 2;
        #endregion
        double totalStrengthPercentage = CalculatePercentageForStat (totalStrength, statMaxValue.maxStrength);
        double totalSpeedPercentage = CalculatePercentageForStat (totalSpeed, statMaxValue.maxSpeed);
        double totalTechniquePercentage = CalculatePercentageForStat (totalTechnique, statMaxValue.maxTechnique);
        double totalComboPowerPercentage = CalculatePercentageForStat (totalComboPower, (statMaxValue.maxComboPower1 + statMaxValue.maxComboPower2) / 2);
        double avgPercentage = (totalStrengthPercentage + totalSpeedPercentage + totalTechniquePercentage + totalComboPowerPercentage) / 4;

        #region get current value
        double currentSpeed = currentCharacterInfo.upgradingSpeed.GetStatValueOfCurrentLevel(); 
        double currentStrength = currentCharacterInfo.upgradingStrength.GetStatValueOfCurrentLevel(); 
        double currentTechnique = statMaxValue.maxTechnique - currentCharacterInfo.upgradingTechnique.GetStatValueOfCurrentLevel();
        double currentComboPower = (currentCharacterInfo.upgradingPowerCombo1.GetStatValueOfCurrentLevel() + currentCharacterInfo.upgradingPowerCombo2.GetStatValueOfCurrentLevel()) / 2;
        #endregion
        double currentSpeedPercentage = CalculatePercentageForStat(currentSpeed, statMaxValue.maxSpeed);
        double currentStrengthPercentage = CalculatePercentageForStat(currentStrength, statMaxValue.maxStrength);
        double currentTechniquePercentage = CalculatePercentageForStat(currentTechnique, statMaxValue.maxTechnique);
        double currentComboPowerPercentage = CalculatePercentageForStat(currentComboPower, (statMaxValue.maxComboPower1 + statMaxValue.maxComboPower2) / 2);
        double currentAvgPercentage = (currentSpeedPercentage + currentStrengthPercentage + currentTechniquePercentage + currentComboPowerPercentage) / 4;
        
        UpdateStars(currentAvgPercentage,avgPercentage);
        SetValueForFilledBar(upgradeStatGUI[0].currentBar, currentStrengthPercentage);
        SetValueForFilledBar(upgradeStatGUI[0].upgradeBar, currentStrengthPercentage);
        SetValueForFilledBar(upgradeStatGUI[0].maxBar, totalStrengthPercentage);
        SetValueForFilledBar(upgradeStatGUI[1].currentBar, currentSpeedPercentage);
        SetValueForFilledBar(upgradeStatGUI[1].upgradeBar, currentSpeedPercentage);
        SetValueForFilledBar(upgradeStatGUI[1].maxBar, totalSpeedPercentage);
        SetValueForFilledBar(upgradeStatGUI[2].currentBar, currentTechniquePercentage);
        SetValueForFilledBar(upgradeStatGUI[2].upgradeBar, currentTechniquePercentage);
        SetValueForFilledBar(upgradeStatGUI[2].maxBar, totalTechniquePercentage);
        SetValueForFilledBar(upgradeStatGUI[3].currentBar, currentComboPowerPercentage);
        SetValueForFilledBar(upgradeStatGUI[3].upgradeBar, currentComboPowerPercentage);
        SetValueForFilledBar(upgradeStatGUI[3].maxBar, totalComboPowerPercentage);
    }

    private void UpdateStars(double currentUpgradePercentage, double maxUpgradePercentage)
    {
        #region calculate min exp
        // This uses the same inversion, combo averaging and average of the four ratios as
        // UpdateStatBars, so the checkpoint is on the same scale.
        double minCheckPoint = (
            CalculatePercentageForStat(currentCharacterInfo.upgradingStrength.GetStatValueOfFirstLevel(), statMaxValue.maxStrength) + 
            CalculatePercentageForStat(currentCharacterInfo.upgradingSpeed.GetStatValueOfFirstLevel(), statMaxValue.maxSpeed) + 
            CalculatePercentageForStat(statMaxValue.maxTechnique - currentCharacterInfo.upgradingTechnique.GetStatValueOfFirstLevel(), statMaxValue.maxTechnique) +
            CalculatePercentageForStat((currentCharacterInfo.upgradingPowerCombo1.GetStatValueOfFirstLevel() + currentCharacterInfo.upgradingPowerCombo2.GetStatValueOfFirstLevel()) / 2,
                                       (statMaxValue.maxComboPower1 + statMaxValue.maxComboPower2) / 2)) / 4;
        // Rescales the current average so the first-level average maps to 0 and the max-level
        // average maps to 1. Example: min 0.4, max 0.9 and current 0.65 give 0.25 / 0.5 = 0.5,
        // which lights one star.
        double max = maxUpgradePercentage - minCheckPoint;
        double percentage = (currentUpgradePercentage - minCheckPoint) / max;

        if (percentage < 0)
            percentage = 0;

        Debug.Log("actualRatio: " + max + " star percentage: " + percentage);

        // Three stars need the ratio to be exactly 1, meaning every stat is at its max. From 0.66
        // two stars light, and from 0 one star lights. Lit stars are white and unlit stars are
        // gray at 100.
        if (percentage == 1)
        {
            stars[0].color = new Color32(255, 255, 255, 255);
            stars[1].color = new Color32(255, 255, 255, 255);
            stars[2].color = new Color32(255, 255, 255, 255);
        }
        else if (percentage >= 0.66)
        {
            stars[0].color = new Color32(255, 255, 255, 255);
            stars[1].color = new Color32(255, 255, 255, 255);
            stars[2].color = new Color32(100, 100, 100, 255);
        }
        else if (percentage >= 0)
        {
            stars[0].color = new Color32(255, 255, 255, 255);
            stars[1].color = new Color32(100, 100, 100, 255);
            stars[2].color = new Color32(100, 100, 100, 255);
        }
        #endregion
    }
    
    /// <summary>
    /// Narrows the value to float. Unity's Image clamps fillAmount to the range 0 to 1, so values
    /// outside it show as an empty or full bar.
    /// </summary>
    private void SetValueForFilledBar(Image bar, double value)
    {
        bar.fillAmount = (float) value;
    }

    /// <summary>
    /// A plain double division, so a zero maximum gives infinity or NaN rather than an exception.
    /// </summary>
    private double CalculatePercentageForStat(double currentValue, double maxValue)
    {
        return currentValue / maxValue;
    }

    /// <summary>
    /// Resets upgradeTemp to 1 on all five stats, which drops any staged upgrades, before the bars
    /// and buttons are redrawn. An index outside the selectable list throws when the array is
    /// indexed.
    /// </summary>
    public void TrySelectCharacter(int characterIndex)
    {
        this.characterIndex = characterIndex;
        currentCharacterInfo = GetSelectableCharacters()[characterIndex];

        currentCharacterInfo.upgradingStrength.upgradeTemp = 1;
        currentCharacterInfo.upgradingSpeed.upgradeTemp = 1;
        currentCharacterInfo.upgradingTechnique.upgradeTemp = 1;
        currentCharacterInfo.upgradingPowerCombo1.upgradeTemp = 1;
        currentCharacterInfo.upgradingPowerCombo2.upgradeTemp = 1;

        ResetTotalSpendingExp();
        DisableButton(upgradeButton);

        characterNameText.text = currentCharacterInfo.characterName;
        // Asks characterSelectionControl to build the model for the selected index; the first
        // argument is passed as 1.
        characterSelectionControl.CreatePlayerModel(1, characterIndex);
        UpdateUnlockingCharacter();
        UpdateStatBars();
        UpdateUpgradeButtons();
    }

    private CharacterInfo GetCurrentSelectedCharacter()
    {
        // Reads the character again from the current mode's list, using the stored characterIndex.
        return GetSelectableCharacters()[characterIndex];
    }

    public void upgradeButtonCallback()
    {
        // Runs whatever action ShowUpgradeConfirmationPanel last stored; if none was stored, it
        // only logs.
        if (upgradeConfirmationPanel.upgradeCallback != null)
            upgradeConfirmationPanel.upgradeCallback();
        else    
            Debug.Log("upgradeConfirmationPanel.upgradeCallback == null");
    }

    private void ShowUpgradeConfirmationPanel(string statName, int fromLevel, int toLevel, string upgradeMethod, int price, Action callback)
    {
        // Levels are shown one higher than passed in. For example, fromLevel 2 and toLevel 3
        // display as "from level 3 to 4". Only "exp" and "coin" switch the icons; any other method
        // string leaves them as they were.
        upgradeConfirmationPanel.message.text = "Do you want to upgrade " + statName + " from level " + (fromLevel + 1) + " to " + (toLevel + 1) + "?";
        upgradeConfirmationPanel.price.text = string.Empty + price;
        upgradeConfirmationPanel.upgradeCallback = callback;
        if (upgradeMethod.Equals("exp"))
        {
            upgradeConfirmationPanel.expIcon.gameObject.SetActive(true);
            upgradeConfirmationPanel.coinIcon.gameObject.SetActive(false);
        }
        else if (upgradeMethod.Equals("coin"))
        {
            upgradeConfirmationPanel.expIcon.gameObject.SetActive(false);
            upgradeConfirmationPanel.coinIcon.gameObject.SetActive(true);
        }

        allPanel.SetActive(false);
        upgradeConfirmationPanel.panel.SetActive(true);
    }

    public void LevelUpButtonCallback()
    {
        
    }
}
