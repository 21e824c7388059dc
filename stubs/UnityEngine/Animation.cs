// Stand-in for UnityEngine's Animation (Unity engine), written for this project's scripts.
// Moves nothing; it keeps each clip's playhead so isPlaying lasts as long as the clip would.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        /// <summary>
        /// The default clip, played by Play().
        /// </summary>
        [SerializeField] private AnimationClip _Clip;

        /// <summary>
        /// Further clips, by the state names in _ClipNames (see AddClip).
        /// </summary>
        [SerializeField] private List<AnimationClip> _Clips = new List<AnimationClip>();

        [SerializeField] private List<string> _ClipNames = new List<string>();

        private readonly List<AnimationState> _States = new List<AnimationState>();

        public AnimationClip clip
        {
            get
            {
                return _Clip;
            }
            set
            {
                _Clip = value;
            }
        }

        /// <summary>
        /// True while any clip is playing.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in _States)
                {
                    if (state.IsPlaying)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The state of the clip by this name (the default clip's own name, or a name given to
        /// AddClip), or null if there is none.
        /// </summary>
        public AnimationState this[string inName]
        {
            get
            {
                foreach (AnimationState state in _States)
                {
                    if (state.name == inName)
                    {
                        return state;
                    }
                }
                AnimationClip found = null;
                int index = _ClipNames.IndexOf(inName);
                if (index >= 0)
                {
                    found = _Clips[index];
                }
                else if (_Clip != null && _Clip.name == inName)
                {
                    found = _Clip;
                }
                if (found == null)
                {
                    return null;
                }
                AnimationState created = new AnimationState(inName, found);
                _States.Add(created);
                return created;
            }
        }

        public void AddClip(AnimationClip inClip, string inNewName)
        {
            _Clips.Add(inClip);
            _ClipNames.Add(inNewName);
        }

        /// <summary>
        /// Plays the default clip; false if there is none.
        /// </summary>
        public bool Play()
        {
            if (_Clip == null)
            {
                return false;
            }
            return Play(_Clip.name);
        }

        /// <summary>
        /// Plays the named clip from its current time, stopping the others; false if there is none.
        /// </summary>
        public bool Play(string inAnimation)
        {
            AnimationState target = this[inAnimation];
            if (target == null)
            {
                Debug.LogWarning("The animation state " + inAnimation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState state in _States)
            {
                if (state != target)
                {
                    state.Stop();
                }
            }
            target.Play();
            return true;
        }
    }
}
