using UnityEngine;

/// <summary>
/// The player's experience, saved in PlayerPrefs under expKey.
/// </summary>
[System.Serializable]
public class PlayerExperience : System.Object
{
    [HideInInspector]
    public string expKey = "exp";

    public int GetExp()
    {
        return PlayerPrefs.GetInt(expKey);
    }

    public void DecreaseExp(int exp)
    {
        PlayerPrefs.SetInt(expKey, GetExp() - exp);
    }
}
