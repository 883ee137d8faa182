using UnityEngine;

/// <summary>
/// Shows the selected fighter's model, one model a fighter in the order of the shop's roster.
/// </summary>
public class CharacterSelectionControl : MonoBehaviour
{
    public GameObject[] characterModels;

    public void CreatePlayerModel(int player, int characterIndex)
    {
        for (int i = 0; i != characterModels.Length; i++)
        {
            characterModels[i].SetActive(i == characterIndex);
        }
        Debug.Log("player " + player + " model: " + characterModels[characterIndex].name);
    }
}
