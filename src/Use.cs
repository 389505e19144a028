/// <summary>
/// Shared data types.
/// </summary>
public class Use
{
    /// <summary>
    /// A stat: its value at level 0 and what each level adds.
    /// </summary>
    [System.Serializable]
    public class Stat
    {
        public float base_value;
        public float per_level;
    }
}
