using UnityEngine;

/// <summary>
/// A sound that Sonman plays.
/// </summary>
[System.Serializable]
public class Sonnore
{
    public AudioClip clip;
}
