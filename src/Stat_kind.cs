/// <summary>
/// The stats that GameManager.Calcul computes.
/// </summary>
public enum Stat_kind
{
    Bot_life,
    Bot_atk,
    Player_dmg,
    Boss_atk,
}
