/*
 * Builds in code what the shop would get from its assets and scene. First it makes a fresh engine
 * config with six fighters, their unlock prices and their upgradable stats. Then it builds a
 * GameObject tree under a root that holds the ShopScreen, ShopTopBar and NumberCountingAnimation
 * components, pointing their fields at the objects made for them. The config is replaced before
 * anything reads it, and the boot calls run near the end on that new config. So every Load starts
 * from fresh in-memory state, while values kept in PlayerPrefs carry over. Children are printed in
 * the order they are added here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the shop: the game's data as its assets would hold it, the screen's
/// objects as the scene would lay them and the fields as the inspector would wire them, then what
/// the game does when it boots. The screen is shown by calling OnShow on what this returns.
/// </summary>
public static class ShopScene
{
    /// <summary>
    /// Array order is the fighter index used below for config.characters, the selection models and
    /// the portraits Portrait0 to Portrait5.
    /// </summary>
    private static readonly string[] fighterNames = { "Kai", "Mira", "Dax", "Lena", "Rook", "Suki" };

    public static ShopScreen Load()
    {
        // One list object serves as both the story and the versus roster, so a change to either
        // changes both.
        List<int> roster = new List<int> { 0, 1, 2, 3, 4, 5 };
        UFE.config = new UFE.Config();
        UFE.config.storyMode.selectableCharactersInStoryMode = roster;
        UFE.config.storyMode.selectableCharactersInVersusMode = roster;
        UFE.config.maxStatValue = new MaxStatValue { maxStrength = 10, maxSpeed = 10, maxTechnique = 10, maxComboPower1 = 10, maxComboPower2 = 10 };
        UFE.config.characters = new CharacterInfo[fighterNames.Length];
        for (int i = 0; i != fighterNames.Length; i++)
        {
            string fighter = fighterNames[i];
            // Worked for i = 2 (Dax): unlocking costs 700 exp or 70 coins, strength levels are 5,
            // 6, 7, 8 costing 0, 100, 200, 300, technique is 5, 4, 3, 2, and combo 1 is 3, 4.5, 6,
            // 7.5. Even for i = 5 every top value stays within the maximum of 10 and technique
            // stays above 0.
            UFE.config.characters[i] = new CharacterInfo
            {
                name = fighter,
                characterName = fighter.ToUpper(),
                profilePictureSmall = new Texture2D(64, 64) { name = fighter + " portrait" },
                expForUnlocking = 500 + 100 * i,
                coinForUnlocking = 50 + 10 * i,
                upgradingStrength = Stat(fighter + "_strength", 4 + 0.5f * i, 1, 100),
                upgradingSpeed = Stat(fighter + "_speed", 3 + 0.5f * i, 1, 100),
                // A lower technique value is better.
                upgradingTechnique = Stat(fighter + "_technique", 6 - 0.5f * i, -1, 100),
                upgradingPowerCombo1 = Stat(fighter + "_combo1", 2 + 0.5f * i, 1.5f, 50),
                upgradingPowerCombo2 = Stat(fighter + "_combo2", 1 + 0.5f * i, 1.5f, 50),
            };
        }

        GameObject root = new GameObject("ShopScreen");
        ShopScreen screen = root.AddComponent<ShopScreen>();
        ShopTopBar topBar = root.AddComponent<ShopTopBar>();
        root.AddComponent<NumberCountingAnimation>();

        Transform canvas = Add("Canvas", root.transform).transform;
        screen.canvas = canvas.gameObject.AddComponent<Canvas>();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        canvas.gameObject.AddComponent<CanvasScaler>();
        // The camera and the selection control hang off the root rather than the canvas, so they
        // print as the canvas's siblings.
        screen.characterSelectionCamara = Add<Camera>("CharacterSelectionCamera", root.transform);
        screen.characterSelectionControl = Add<CharacterSelectionControl>("CharacterSelection", root.transform);
        // There is one model per fighter in name order, so model i belongs to
        // config.characters[i].
        screen.characterSelectionControl.characterModels = new GameObject[fighterNames.Length];
        for (int i = 0; i != fighterNames.Length; i++)
            screen.characterSelectionControl.characterModels[i] = Add(fighterNames[i] + " model", screen.characterSelectionControl.transform);

        Transform bar = Add("TopBar", canvas).transform;
        topBar.expText = Add<Text>("ExpText", bar);
        topBar.coinText = Add<Text>("CoinText", bar);
        // This button and the two unlock buttons below are kept in no field and show up only in
        // the printed tree.
        AddButton("IAPShopButton", bar);
        topBar.iapShopPanel = Add("IAPShopPanel", canvas);

        Transform all = Add("AllPanel", canvas).transform;
        screen.allPanel = all.gameObject;
        // AddButton gives each button a child named "Text", which is exactly what FindChild looks
        // up here.
        screen.backText = AddButton("BackButton", all).transform.FindChild("Text").GetComponent<Text>();
        screen.shopText = Add<Text>("ShopText", all);
        screen.namePanel = Add("NamePanel", all);
        screen.characterNameText = Add<Text>("CharacterNameText", screen.namePanel.transform);
        screen.unlockNameText = Add<Text>("UnlockNameText", screen.namePanel.transform);

        screen.characterPages = new GameObject[2];
        screen.characters = new Image[6];
        // There are two pages of three slots, and the portrait index is page * 3 + slot; for
        // example page 1, slot 2 is Portrait5, Suki. Each portrait gets a LockImage child.
        for (int page = 0; page != 2; page++)
        {
            screen.characterPages[page] = Add("CharacterPage" + page, all);
            for (int slot = 0; slot != 3; slot++)
            {
                Image portrait = Add<Image>("Portrait" + (page * 3 + slot), screen.characterPages[page].transform);
                Add("LockImage", portrait.transform);
                screen.characters[page * 3 + slot] = portrait;
            }
        }
        // The screen opens on page 0 of 2: page 1 and the previous button start hidden, while the
        // next button stays visible.
        screen.characterPages[1].SetActive(false);
        screen.maxPage = 2;
        screen.nextButton = AddButton("NextButton", all).gameObject;
        screen.previousButton = AddButton("PreviousButton", all).gameObject;
        screen.previousButton.SetActive(false);

        screen.unlockPanel = Add("UnlockPanel", all);
        screen.expPriceText = Add<Text>("ExpPriceText", screen.unlockPanel.transform);
        screen.coinPriceText = Add<Text>("CoinPriceText", screen.unlockPanel.transform);
        AddButton("UnlockByExpButton", screen.unlockPanel.transform);
        AddButton("UnlockByCoinButton", screen.unlockPanel.transform);

        screen.upgradePanel = Add("UpgradePanel", all);
        Transform upgrade = screen.upgradePanel.transform;
        screen.buyUpgradePanel = Add("BuyUpgradePanel", upgrade);
        screen.stars = new Image[3];
        for (int i = 0; i != 3; i++)
            screen.stars[i] = Add<Image>("Star" + i, upgrade);
        screen.averageText = Add<Text>("AverageText", upgrade);
        string[] rows = { "Strength", "Speed", "Technique", "ComboPower" };
        Text[] labels = new Text[rows.Length];
        screen.upgradeStatGUI = new ShopScreen.UpgradeStatGUI[rows.Length];
        screen.statBars = new StatBar[rows.Length];
        // Row i's label lands in labels[i], so the order of rows fixes which label becomes
        // strengthText, speedText, techniqueText and comboPowerText. The row's StatBar and
        // UpgradeStatGUI share that same index.
        for (int i = 0; i != rows.Length; i++)
        {
            Transform row = Add(rows[i] + "Row", upgrade).transform;
            labels[i] = Add<Text>(rows[i] + "Text", row);
            screen.statBars[i] = row.gameObject.AddComponent<StatBar>();
            screen.upgradeStatGUI[i] = new ShopScreen.UpgradeStatGUI
            {
                currentBar = Add<Image>("CurrentBar", row),
                upgradeBar = Add<Image>("UpgradeBar", row),
                maxBar = Add<Image>("MaxBar", row),
                decreaseButton = AddButton("DecreaseButton", row),
                increaseButton = AddButton("IncreaseButton", row),
                priceText = Add<Text>("PriceText", row),
            };
        }
        screen.strengthText = labels[0];
        screen.speedText = labels[1];
        screen.techniqueText = labels[2];
        screen.comboPowerText = labels[3];
        screen.totalSpendingExpText = Add<Text>("TotalSpendingExpText", upgrade);
        screen.upgradeButton = AddButton("UpgradeButton", upgrade);

        // The three popups start hidden and sit directly under the canvas, outside AllPanel.
        screen.notEnoughExpPanel = Add("NotEnoughExpPanel", canvas);
        screen.notEnoughExpPanel.SetActive(false);
        screen.notEnoughCoinPanel = Add("NotEnoughCoinPanel", canvas);
        screen.notEnoughCoinPanel.SetActive(false);
        GameObject confirmation = Add("UpgradeConfirmationPanel", canvas);
        confirmation.SetActive(false);
        screen.upgradeConfirmationPanel = new ShopScreen.UpgradeConfirmationPanel
        {
            panel = confirmation,
            message = Add<Text>("MessageText", confirmation.transform),
            expIcon = Add<Image>("ExpIcon", confirmation.transform),
            coinIcon = Add<Image>("CoinIcon", confirmation.transform),
            price = Add<Text>("PriceText", confirmation.transform),
        };

        // The conversation screen gets its own root object outside the shop tree, so it is never
        // printed. Its component takes that object's name, which is what a request for it reports.
        UFE.storyMode.currentBattleInformation.conversationAfterBattle = new GameObject("ConversationAfterBattleScreen").AddComponent<UFEScreen>();

        // What the game does when it boots, and what the screen's opener sets.
        UFE.config.playerVariable.InitData();
        // These calls run on the PlayerVariable of the config made above, so they must follow the
        // UFE.config assignment; Load does not clear PlayerPrefs.
        UFE.config.playerVariable.CheckResetUnlock();
        screen.backButtonActionCallback = screen.GoToMainMenuScreen;
        return screen;
    }

    /// <summary>
    /// Builds four levels in equal steps, with costs rising by exp each level and level 0 free. For
    /// example, Stat("x", 4, 1, 100) gives values 4, 5, 6, 7 and costs 0, 100, 200, 300. A negative
    /// step makes the values fall.
    /// </summary>
    private static UpgradingStat Stat(string name, float first, float step, int exp)
    {
        return new UpgradingStat
        {
            name = name,
            values = new float[] { first, first + step, first + 2 * step, first + 3 * step },
            exps = new int[] { 0, exp, 2 * exp, 3 * exp },
        };
    }

    /// <summary>
    /// SetParent appends the new object to its parent's children, which is why the print order
    /// follows creation order.
    /// </summary>
    private static GameObject Add(string name, Transform parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        return gameObject;
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Add(name, parent).AddComponent<T>();
    }

    private static Button AddButton(string name, Transform parent)
    {
        Button button = Add<Button>(name, parent);
        Add<Text>("Text", button.transform).text = name;
        return button;
    }
}
