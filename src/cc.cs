/// <summary>
/// The stats that GameManager.Calcul computes.
/// </summary>
public enum cc
{
    Bot_life,
    Bot_atk,
    Player_dmg,
    Boss_atk,
}
