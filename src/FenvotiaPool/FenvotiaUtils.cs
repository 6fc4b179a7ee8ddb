using System.Collections.Generic;
using UnityEngine;

namespace FenvotiaPool
{
    public static class FenvotiaUtils
    {
        /// <summary>
        /// Fisher-Yates shuffle in place: every order is equally likely.
        /// </summary>
        public static void Shuffle<T>(IList<T> list)
        {
            for (var i = list.Count - 1; i > 0; i--)
            {
                var j = Random.Range(0, i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
