// Stand-in for UnityEngine's Random (Unity engine), written for this project's scripts.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random _Generator = new System.Random();

        /// <summary>
        /// A float in [min, max], both ends included.
        /// </summary>
        public static float Range(float inMin, float inMax)
        {
            return inMin + (inMax - inMin) * value;
        }

        /// <summary>
        /// An int in [min, max): the maximum is excluded. Returns min when the range is empty.
        /// </summary>
        public static int Range(int inMin, int inMax)
        {
            if (inMax <= inMin)
            {
                return inMin;
            }
            return _Generator.Next(inMin, inMax);
        }

        /// <summary>
        /// A float in [0, 1], both ends included.
        /// </summary>
        public static float value
        {
            get
            {
                // 2^24 + 1 steps, so 1 itself can come up.
                return _Generator.Next(16777217) / 16777216f;
            }
        }
    }
}
