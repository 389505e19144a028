using UnityEngine;

/// <summary>
/// Plays sounds through the AudioSource on its object.
/// </summary>
public class Sonman : MonoBehaviour
{
    public static Sonman me;

    void Awake()
    {
        me = this;
    }

    public void play_sound(Sonnore son, Vector3 pos)
    {
        if (son == null || son.clip == null)
        {
            return;
        }
        transform.position = pos;
        AudioSource source = GetComponent<AudioSource>();
        source.clip = son.clip;
        source.Play();
    }
}
