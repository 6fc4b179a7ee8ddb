/*
 * Singleton that loads the GameplayParams and CardsData assets from Resources in Awake. Both
 * fields are hidden from the Inspector, so these loaded assets are what other scripts read through
 * instance.
 */
using UnityEngine;

namespace GGJ21.Game
{
    public class GameInfoManager : MonoBehaviour
    {
        [HideInInspector]
        public GameplayParams gameplayParams;
        [HideInInspector]
        public CardData cardData;
        
        public static GameInfoManager instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }

            gameplayParams = Resources.Load<GameplayParams>("GameplayParams");
            cardData = Resources.Load<CardData>("CardsData");
        }
    }
}
