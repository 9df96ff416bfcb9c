/*
 * Stand-in for Unity's audio (AudioModule): sources keep their settings and count their plays;
 * nothing is heard.
 */
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f, pitch = 1f;
        public int playCount;
        public void Play() => playCount++;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }
}
