/*
 * Holds at most one Card plus the order number given by Setup. Every removal, whether PickCard's
 * reveal, a return to the deck or the player's click, goes through TakeCard, which empties the
 * space before the card is told, so the space already reads as empty during that call.
 */
using GGJ21.Game;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DefaultNamespace.Game
{
    /// <summary>
    /// One place on the table. The opponent picks its card with PickCard; the player clicks it to
    /// destroy the card.
    /// </summary>
    public class BoardCardSpace : MonoBehaviour, IPointerClickHandler
    {
        public Transform cardSpacePos;

        private Card _cardInSpace;
        private int _cardOrder;

        public Card CardInSpace => _cardInSpace;
        public int CardOrder => _cardOrder;
        public bool IsEmpty => _cardInSpace == null;

        public void Setup(int order)
        {
            _cardOrder = order;
            _cardInSpace = null;
        }

        public void SetCard(Card card)
        {
            _cardInSpace = card;
        }

        public void ReturnCardToDeck()
        {
            TakeCard().MoveToDeck();
        }

        public void PickCard()
        {
            TakeCard().RevealCard();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click on an empty space, or while GameDirector.instance.CanPlayCard is false, does
            // nothing.
            if (!IsEmpty && GameDirector.instance.CanPlayCard)
            {
                TakeCard().DeathDestroyCard();
            }
        }

        private Card TakeCard()
        {
            var card = _cardInSpace;
            _cardInSpace = null;
            return card;
        }
    }
}
