// Stand-in for Unity's VideoPlayer: prepares on the next frame when it has a clip or url, then plays for the clip's length on the engine loop (a url plays for 0 s) and raises its events; no picture is decoded (a MonoBehaviour here, so the loop drives it).
namespace UnityEngine.Video
{
    public enum VideoRenderMode
    {
        CameraFarPlane,
        CameraNearPlane,
        RenderTexture,
        MaterialOverride,
        APIOnly
    }

    public class VideoClip : Object
    {
        // Settable only in the stand-in (Unity reads it from the file), so a test can give a clip its length.
        public double length { get; set; }
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        bool prepareRequested;
        bool playRequested;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public double time { get; set; }
        public double length => clip != null ? clip.length : 0d;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public RenderTexture targetTexture { get; set; }
        public VideoRenderMode renderMode { get; set; }

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;

        public void Prepare()
        {
            if (clip == null && string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("[Video] VideoPlayer '" + name + "' has no clip or url to prepare");
                return;
            }
            prepareRequested = true;
        }

        public void Play()
        {
            playRequested = true;
            isPaused = false;
            Prepare();
        }

        public void Pause()
        {
            isPaused = true;
            isPlaying = false;
        }

        public void Stop()
        {
            prepareRequested = false;
            playRequested = false;
            isPlaying = false;
            isPaused = false;
            isPrepared = false;
            time = 0d;
        }

        void Update()
        {
            if (!isPrepared && prepareRequested)
            {
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
            if (!isPrepared || !playRequested || isPaused)
            {
                return;
            }
            if (!isPlaying)
            {
                isPlaying = true;
                started?.Invoke(this);
                return;
            }
            time += Time.unscaledDeltaTime * playbackSpeed;
            if (time < length)
            {
                return;
            }
            loopPointReached?.Invoke(this);
            if (isLooping)
            {
                time = 0d;
                return;
            }
            time = length;
            isPlaying = false;
            playRequested = false;
        }
    }
}
