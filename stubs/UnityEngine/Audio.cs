// Part of the plain stand-in for the Unity engine: audio as plain state (nothing is ever heard).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        internal AudioClip lastOneShot;

        // Remembers the clip (a null clip is allowed) and plays nothing.
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }
}
