using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GGJ21.Game
{
    /// <summary>
    /// The player's cards; their slots live in layGroup.
    /// </summary>
    public class Hand : MonoBehaviour
    {
        public LayoutGroup layGroup;
        public int maxCards;

        private readonly List<Card> _cardsInHand = new List<Card>();

        public List<Card> CardsInHand => _cardsInHand;

        public bool CanGetMoreCards => _cardsInHand.Count < maxCards;

        public void Setup()
        {
            _cardsInHand.Clear();
        }

        /// <summary>
        /// A new empty slot at the end of the hand's layout, sized like the given card.
        /// </summary>
        public LayoutElement CreatePlaceHolder(LayoutElement layout)
        {
            var placeholder = new GameObject("Placeholder", typeof(RectTransform)).AddComponent<LayoutElement>();
            placeholder.transform.SetParent(layGroup.transform, false);
            placeholder.minWidth = layout.minWidth;
            placeholder.minHeight = layout.minHeight;
            placeholder.preferredWidth = layout.preferredWidth;
            placeholder.preferredHeight = layout.preferredHeight;
            return placeholder;
        }

        public void CardToHand(Card card)
        {
            _cardsInHand.Add(card);
        }

        public void UseCard(Card card)
        {
            _cardsInHand.Remove(card);
        }
    }
}
