// Stand-in for UnityEngine's AnimationState (Unity engine), written for this project's scripts.
// Keeps the playhead of one clip in an Animation: time moves at speed with Time.time while playing.
namespace UnityEngine
{
    public sealed class AnimationState
    {
        private readonly AnimationClip _Clip;

        private readonly string _Name;

        private float _Speed = 1f;

        /// <summary>
        /// The playhead when playing started or time or speed was last set.
        /// </summary>
        private float _BaseTime;

        private float _BaseRealTime;

        private bool _Playing;

        internal AnimationState(string inName, AnimationClip inClip)
        {
            _Name = inName;
            _Clip = inClip;
        }

        public string name
        {
            get
            {
                return _Name;
            }
        }

        internal AnimationClip clip
        {
            get
            {
                return _Clip;
            }
        }

        public float length
        {
            get
            {
                return _Clip.length;
            }
        }

        /// <summary>
        /// The playhead in seconds. Setting it while playing jumps there and plays on.
        /// </summary>
        public float time
        {
            get
            {
                Advance();
                return Playhead();
            }
            set
            {
                Advance();
                _BaseTime = value;
                _BaseRealTime = Time.time;
            }
        }

        /// <summary>
        /// Playback speed; negative plays backwards.
        /// </summary>
        public float speed
        {
            get
            {
                return _Speed;
            }
            set
            {
                Advance();
                _BaseTime = Playhead();
                _BaseRealTime = Time.time;
                _Speed = value;
            }
        }

        internal bool IsPlaying
        {
            get
            {
                Advance();
                return _Playing;
            }
        }

        /// <summary>
        /// Starts playing from the current playhead; a playing state plays on.
        /// </summary>
        internal void Play()
        {
            Advance();
            if (!_Playing)
            {
                _Playing = true;
                _BaseRealTime = Time.time;
            }
        }

        /// <summary>
        /// Stops and rewinds to the start.
        /// </summary>
        internal void Stop()
        {
            _Playing = false;
            _BaseTime = 0f;
        }

        private float Playhead()
        {
            if (!_Playing)
            {
                return _BaseTime;
            }
            return _BaseTime + _Speed * (Time.time - _BaseRealTime);
        }

        // A clip plays once: past its end (or its start when going backwards) it stops and rewinds.
        private void Advance()
        {
            if (!_Playing)
            {
                return;
            }
            float playhead = Playhead();
            if ((_Speed > 0f && playhead >= _Clip.length) || (_Speed < 0f && playhead <= 0f))
            {
                Stop();
            }
        }
    }
}
