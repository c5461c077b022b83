using System.Collections.Generic;
using UnityEngine;

namespace DW
{
    /// <summary>
    /// Random picks from lists. They draw from UnityEngine.Random, so a seed repeats them.
    /// </summary>
    public static class MathUtil
    {
        /// <summary>
        /// A random element; default (null) for an empty list.
        /// </summary>
        public static T randomList<T>(List<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            return list[Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Removes a random element and returns it; default (null) for an empty list.
        /// </summary>
        public static T randomRemove<T>(List<T> list)
        {
            if (list.Count == 0)
            {
                return default(T);
            }
            int index = Random.Range(0, list.Count);
            T item = list[index];
            list.RemoveAt(index);
            return item;
        }

        /// <summary>
        /// One of values, each picked with a chance of its weight over the sum of weights: values
        /// {1, 2} with weights {25, 75} give 2 three times in four.
        /// </summary>
        public static int randomArrayByValue(List<int> values, List<int> weights)
        {
            int total = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                total += weights[i];
            }
            int roll = Random.Range(0, total);
            for (int i = 0; i < values.Count; i++)
            {
                roll -= weights[i];
                if (roll < 0)
                {
                    return values[i];
                }
            }
            return values[values.Count - 1];
        }
    }
}
