/*
 * Picks a random index with a chance proportional to its weight.
 */
using System;
using UnityEngine;

public class GameUtility : MonoBehaviour
{
    public class RandomChance
    {
        /// <summary>
        /// Only the first limit weights count, and 0 or a limit past the end means all of them.
        /// With {1, 3} and a roll of 0.625 the point is 2.5, which is not below 1, so 1 is
        /// subtracted, and 1.5 falls below 3, giving index 1.
        /// </summary>
        public static int Choose(float[] probs, int limit = 0)
        {
            float total = 0;
            if (limit > probs.Length)
                limit = probs.Length;
            else if (limit == 0)
                limit = probs.Length;

            for (int i = 0; i < Mathf.Clamp(probs.Length, 0, limit); i++)
            {
                total += probs[i];
            }

            float randomPoint = UnityEngine.Random.value * total;

            for (int i = 0; i < Mathf.Clamp(probs.Length, 0, limit); i++)
            {
                if (randomPoint < probs[i])
                {
                    return i;
                }
                else
                {
                    randomPoint -= probs[i];
                }
            }
            // Reached when Random.value returns exactly 1: the last index within the limit.
            return limit - 1;
        }
    }
}
