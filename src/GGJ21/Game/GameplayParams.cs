/*
 * Asset holding the starting hand size as a gameplay setting.
 */
using UnityEngine;

namespace GGJ21.Game
{
    [CreateAssetMenu(fileName = "GameplayParams", menuName = "GameplayParams", order = 1)]
    public class GameplayParams : ScriptableObject
    {
        [Header("Game")]
        public int initialHandSize;
    }
}
