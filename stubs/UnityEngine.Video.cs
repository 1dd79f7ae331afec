// Stand-in for the Unity video player (UnityEngine.Video): prepares when the file exists, no decoding. Not the real engine.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }

    public class VideoPlayer : Behaviour
    {
        private bool m_preparing;
        private int m_prepareFrame;

        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;

        public VideoSource source { get; set; }
        public string url { get; set; }
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public bool playOnAwake { get; set; } = true;
        public VideoAspectRatio aspectRatio { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            if (!isPrepared)
            {
                m_preparing = true;
                m_prepareFrame = EngineLoop.frameCount;
            }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                isPlaying = true;
                Console.WriteLine("[video] play " + url);
            }
        }

        // Called by EngineLoop: preparation completes on a later frame, once the file is there.
        private void Update()
        {
            // Preparation only succeeds when url names an existing local file, and otherwise waits
            // forever without reporting an error. Unity's player also loads remote URLs and raises
            // errorReceived when it fails.
            if (m_preparing && EngineLoop.frameCount > m_prepareFrame && File.Exists(url))
            {
                m_preparing = false;
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
        }
    }
}
