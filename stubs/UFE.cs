// Stand-in for the fighting-game engine: the UFE class, UFEScreen and CharacterInfo, with only the
// members that src/ calls. It holds the game's config and records the screen it is asked to show;
// it runs no battle, AI or screen flow.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum GameMode { VersusMode, StoryMode, TrainingRoom }

public enum AIDifficultyLevel { Easy, Normal, Hard }

public static class UFE
{
    public class Config
    {
        public MaxStatValue maxStatValue = new MaxStatValue();
        public StoryModeConfig storyMode = new StoryModeConfig();
        public GameGUI gameGUI = new GameGUI();
        public CharacterInfo[] characters = new CharacterInfo[0];
        public PlayerVariable playerVariable = new PlayerVariable();
        public PlayerExperience playerExperience = new PlayerExperience();
        public Language currentLanguage = new Language();
    }

    public class StoryModeConfig
    {
        public List<int> selectableCharactersInStoryMode = new List<int>();
        public List<int> selectableCharactersInVersusMode = new List<int>();
    }

    public class GameGUI
    {
        public float defaultFadeDuration = 0.5f;
    }

    public class StoryModeState
    {
        public BattleInformation currentBattleInformation = new BattleInformation();
    }

    public class BattleInformation
    {
        public UFEScreen conversationAfterBattle;
    }

    public class Player
    {
        public int characterIndex;
    }

    public static Config config = new Config();
    public static GameMode gameMode;
    public static StoryModeState storyMode = new StoryModeState();
    public static AIDifficultyLevel aiDifficulty;
    /// <summary>The last screen that the engine was asked to show, or null.</summary>
    public static string requestedScreen;
    private static readonly Player player1 = new Player();

    public static Player GetPlayer1()
    {
        return player1;
    }

    public static CharacterInfo[] GetStoryModeSelectableCharacters()
    {
        return Select(config.storyMode.selectableCharactersInStoryMode);
    }

    public static CharacterInfo[] GetVersusModeSelectableCharacters()
    {
        return Select(config.storyMode.selectableCharactersInVersusMode);
    }

    public static CharacterInfo[] GetTrainingRoomSelectableCharacters()
    {
        return config.characters;
    }

    private static CharacterInfo[] Select(List<int> indices)
    {
        return indices.ConvertAll(i => config.characters[i]).ToArray();
    }

    public static void SetAIDifficulty(AIDifficultyLevel level)
    {
        aiDifficulty = level;
    }

    public static void StartMainMenuScreen()
    {
        requestedScreen = "main menu";
    }

    public static void StartStoryModeConversationAfterBattleScreen(UFEScreen conversationScreen, float fadeTime)
    {
        // fadeTime is ignored here; in UFE it sets how long the switch to that screen fades.
        requestedScreen = "story conversation after battle (" + conversationScreen.name + ")";
    }
}

public class UFEScreen : MonoBehaviour
{
    public Canvas canvas;
    [HideInInspector] public NumberCountingAnimation numberCountingAnimation;

    protected PlayerVariable playerVariable { get { return UFE.config.playerVariable; } }
    protected PlayerExperience playerExperience { get { return UFE.config.playerExperience; } }
    protected Language currentLanguage { get { return UFE.config.currentLanguage; } }

    public virtual void OnShow()
    {
        UpdateLanguage();
    }

    public virtual void OnHide()
    {
    }

    public virtual void UpdateLanguage()
    {
    }

    public void SetTextLanguage(Text text, string words)
    {
        text.text = words;
    }
}

public class CharacterInfo : Object
{
    public string characterName;
    public Texture2D profilePictureSmall;
    public int expForUnlocking;
    public int coinForUnlocking;
    public UpgradingStat upgradingStrength, upgradingSpeed, upgradingTechnique, upgradingPowerCombo1, upgradingPowerCombo2;
}
