// Stand-in for Unity (UnityEngine.Video): a blank VideoClip asset and a VideoPlayer whose texture appears when it plays.
namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isLooping;
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }
        public void Play() { isPlaying = true; if (texture == null) texture = new Texture2D(2, 2); }
        public void Stop() { isPlaying = false; texture = null; }
    }
}
