// Stand-in for UnityEngine's AudioSource (Unity engine), written for this project's scripts.
// Makes no sound; it keeps time, so isPlaying is true for the clip's length after Play.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _Clip;

        [SerializeField] private bool _Loop;

        [SerializeField] private float _Volume = 1f;

        private bool _Playing;

        private float _PlayStartTime;

        public AudioClip clip
        {
            get
            {
                return _Clip;
            }
            set
            {
                // A new clip stops the one playing.
                if (value != _Clip)
                {
                    _Playing = false;
                }
                _Clip = value;
            }
        }

        public bool loop
        {
            get
            {
                return _Loop;
            }
            set
            {
                _Loop = value;
            }
        }

        public float volume
        {
            get
            {
                return _Volume;
            }
            set
            {
                _Volume = Mathf.Clamp01(value);
            }
        }

        /// <summary>
        /// True from Play until the clip's length has passed in Time.time, or, when looping,
        /// until Stop. Disabling the source or deactivating its object stops it.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (_Playing && !IsActiveAndEnabled())
                {
                    _Playing = false;
                }
                if (_Playing && !_Loop && Time.time >= _PlayStartTime + _Clip.length)
                {
                    _Playing = false;
                }
                return _Playing;
            }
        }

        /// <summary>
        /// Starts the clip from its beginning; without a clip nothing plays.
        /// </summary>
        public void Play()
        {
            if (_Clip == null)
            {
                _Playing = false;
                return;
            }
            if (!IsActiveAndEnabled())
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            _Playing = true;
            _PlayStartTime = Time.time;
        }

        public void Stop()
        {
            _Playing = false;
        }

        private bool IsActiveAndEnabled()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}
