// Stand-in for UnityEngine's ParticleSystem (Unity engine), written for this project's scripts.
// Only whether it is playing is kept.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool _Playing;

        public void Stop()
        {
            _Playing = false;
        }
    }
}
