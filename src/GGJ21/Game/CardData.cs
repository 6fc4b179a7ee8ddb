/*
 * Asset that lists every card kind. DeckManager builds the deck from cardList by adding
 * cardsInDeck copies of each entry whose type is not Death.
 */
using System.Collections.Generic;
using UnityEngine;
using Structs;

namespace GGJ21.Game
{
    [CreateAssetMenu(fileName = "CardsData", menuName = "CardsData", order = 0)]
    public class CardData : ScriptableObject
    {
        public List<CardInfo> cardList;

        [System.Serializable]
        public class CardInfo
        {
            public string cardName;
            public int cardsInDeck;
            public Sprite frontArtwork;
            public Sprite backArtwork;
            public CardType cardType;
            [TextArea(3, 3)] public string description;
            [TextArea(3, 3)] public string lore;
        }
    }
}
