// Stands in for HUnityFrame.RandomHelper: the framework's shared random source.
using System;
using System.Collections.Generic;

namespace HUnityFrame
{
    public static class RandomHelper
    {
        public static Random random = new Random();

        /// <summary>Uniform in [0, 1).</summary>
        public static float RandFloat01()
        {
            return (float)random.NextDouble();
        }

        /// <summary>Index picked with probability weight/sum; -1 if the list is empty or all weights are 0.</summary>
        public static int RandomByWeight(List<int> weights)
        {
            long sum = 0;
            foreach (int w in weights)
            {
                if (w > 0) sum += w;
            }
            if (sum <= 0)
            {
                return -1;
            }
            long r = random.NextInt64(sum);
            for (int i = 0; i < weights.Count; i++)
            {
                if (weights[i] <= 0) continue;
                r -= weights[i];
                if (r < 0) return i;
            }
            return weights.Count - 1;
        }
    }
}
