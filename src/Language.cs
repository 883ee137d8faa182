/// <summary>
/// The words of one language that the shop screen shows.
/// </summary>
[System.Serializable]
public class Language : System.Object
{
    public string back = "Back";
    public string upgradeShop = "Upgrade Shop";
    public string strength = "Strength";
    public string speed = "Speed";
    public string technique = "Technique";
    public string comboPower = "Combo Power";
    public string average = "Average";
}
