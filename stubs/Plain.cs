// Plain stand-ins for Unity's renderer, animation, audio, camera, UI and input devices, and for
// the Easy Touch joystick (ETCInput): they hold what the scripts set; no keyboard or on-screen
// joystick here, so the axes read 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }
    public struct AnimatorStateInfo { public int fullPathHash; }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool isInitialized => runtimeAnimatorController != null;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public static int StringToHash(string name) => name.GetHashCode();
    }

    public class SkinnedMeshRenderer : Component { }
    public class Sprite : Object { }
    public class SpriteRenderer : Component { public Sprite sprite; }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>The camera of the first active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public static class Input
    {
        public static float GetAxis(string axisName) => 0;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour { public float fillAmount = 1; }
    public class Text : MonoBehaviour { public string text; }
}

public static class ETCInput
{
    public static float GetAxis(string axisName) => 0;
}
