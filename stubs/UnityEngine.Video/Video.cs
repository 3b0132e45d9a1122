// Stand-in for Unity (UnityEngine.Video): a blank VideoClip asset and a VideoPlayer whose texture appears when it plays.
namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public bool isLooping;
        public Texture texture { get; private set; }
        public void Play() { if (texture == null) texture = new Texture2D(2, 2); }
        public void Stop() { texture = null; }
    }
}
