/// <summary>
/// One player as the online database holds it, every value kept as text. username, character and
/// day sit on the player's own node, coins and reputation under its Items node, and speed, dash,
/// stamina and coinLevel under its Skills node, so a request fills only the fields of the node it
/// reads.
/// </summary>
[System.Serializable]
public class User
{
    public string username;
    public string character;
    public string day;
    public string coins;
    public string reputation;
    public string speed;
    public string dash;
    public string stamina;
    public string coinLevel;
}
