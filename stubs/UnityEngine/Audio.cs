// Headless stand-in for UnityEngine used to run SwimFish: audio sources, clips and the listener.
namespace UnityEngine
{
    // a placeholder clip lasts one second
    public class AudioClip : Object
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        bool playing;
        float playTime;

        public bool isPlaying { get { return playing && (loop || Time.realtimeSinceStartup < playTime + 1f); } }
        public void Play() { playing = true; playTime = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }
}
