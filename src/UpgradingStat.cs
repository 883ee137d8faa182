using UnityEngine;

/// <summary>
/// One upgradable stat of a fighter. Level 0 is the first level; exps[i] is the experience that
/// reaching level i costs. The committed level is saved in PlayerPrefs under name + levelKey.
/// upgradeTemp 1 means no level is pending; each pending level adds one.
/// </summary>
[System.Serializable]
public class UpgradingStat : System.Object
{
    public string name;
    public float[] values;
    public int[] exps;
    [HideInInspector]
    public int upgradeTemp = 1;
    [HideInInspector]
    public string levelKey = "_level";

    private int GetLevel()
    {
        return PlayerPrefs.GetInt(name + levelKey);
    }

    private int GetLevelByUpgradeTemp()
    {
        return GetLevel() + upgradeTemp - 1;
    }

    private int GetLastLevel()
    {
        return values.Length - 1;
    }

    public bool isMaxLevel()
    {
        return GetLevel() == GetLastLevel();
    }

    public int GetExpOfNextLevel()
    {
        return exps[GetLevel() + 1];
    }

    /// <summary>
    /// Adds one pending level and returns the price of the next one, or -1 when there is none.
    /// </summary>
    public int GetIncreaseExpTemp()
    {
        upgradeTemp++;
        int nextLevel = GetLevelByUpgradeTemp() + 1;
        return nextLevel <= GetLastLevel() ? exps[nextLevel] : -1;
    }

    public int GetActualSpendingExp()
    {
        return exps[GetLevelByUpgradeTemp()];
    }

    /// <summary>
    /// Takes one pending level off and returns what that level cost.
    /// </summary>
    public int GetDecreaseExpTemp()
    {
        int exp = exps[GetLevelByUpgradeTemp()];
        upgradeTemp--;
        return exp;
    }

    public bool GetDisableDecrease()
    {
        return upgradeTemp <= 1;
    }

    public float GetValueByUpgradeTemp()
    {
        return values[GetLevelByUpgradeTemp()];
    }

    public float GetStatValueOfCurrentLevel()
    {
        return values[GetLevel()];
    }

    public float GetStatValueOfFirstLevel()
    {
        return values[0];
    }

    public float GetMaxStatValue()
    {
        return values[GetLastLevel()];
    }

    public int GetUpgradableLevel()
    {
        return GetLastLevel() - GetLevelByUpgradeTemp();
    }

    public void Upgrade()
    {
        PlayerPrefs.SetInt(name + levelKey, GetLevelByUpgradeTemp());
        upgradeTemp = 1;
    }
}
