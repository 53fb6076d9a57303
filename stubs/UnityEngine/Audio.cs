// Stand-in for the Unity engine: audio objects that keep their settings and play nothing.
namespace UnityEngine {
    public class AudioClip : Object {
    }

    /// <summary>Keeps the clip and settings; Play only marks the source as playing.</summary>
    public class AudioSource : Behaviour {
        public AudioSource() {
            this.volume = 1f;
        }

        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() {
            this.isPlaying = true;
        }

        public void Pause() {
            this.isPlaying = false;
        }

        public void Stop() {
            this.isPlaying = false;
        }
    }
}
