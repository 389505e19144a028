/// <summary>
/// The tags that cible targets.
/// </summary>
public enum Tagg
{
    Player,
    GameController,
}
