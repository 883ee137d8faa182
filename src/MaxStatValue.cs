/// <summary>
/// The highest value each stat can reach in the game; the shop's bars are drawn against these.
/// </summary>
[System.Serializable]
public class MaxStatValue : System.Object
{
    public float maxStrength;
    public float maxSpeed;
    public float maxTechnique;
    public float maxComboPower1;
    public float maxComboPower2;
}
