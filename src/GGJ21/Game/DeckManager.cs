/*
 * Keeps the deck as a list of CardData.CardInfo whose last element is the top card, plus a discard
 * pile and a pool of Card objects that display them. Start must run first, because it creates the
 * pool. SetupDeck pools any active cards, rebuilds the deck from the shared card data without
 * Death entries, and shuffles it. DrawCard takes a pooled card at drawPos and fills it with the
 * top info. Stop, StopWithDelay and Clear return cards to the pool with a reset transform.
 */
using System.Collections;
using System.Collections.Generic;
using FenvotiaPool;
using UnityEngine;

namespace GGJ21.Game
{
    public class DeckManager : MonoBehaviour
    {
        public Transform drawPos;
        public Transform cardsParent;

        public int cardPoolSize;
        public Card cardPrefab;
        public Pool<Card> cardPool;

        private List<CardData.CardInfo> deck;
        private List<CardData.CardInfo> discardPile;

        public int RemainingCards => deck.Count;

        /// <summary>
        /// Counts the same cards SetupDeck puts in the deck: entries of 10 and 6 plus a Death entry
        /// of 2 give 16. EnemyManager divides by this value.
        /// </summary>
        public int MaxDeckSize
        {
            get
            {
                var count = 0;
                foreach (var card in GameInfoManager.instance.cardData.cardList)
                {
                    if(card.cardType == Structs.CardType.Death) continue;
                    
                    count += card.cardsInDeck;
                }

                return count;
            }
        }

        public bool CanDraw => deck.Count > 0;

        private void Start()
        {
            // The pool is built from an inactive template instance and prefilled to cardPoolSize.
            var toCreate = Instantiate(cardPrefab, cardsParent);
            toCreate.gameObject.SetActive(false);
            cardPool = new Pool<Card>(toCreate);
            cardPool.SetSize(cardPoolSize);
        }

        public void SetupDeck()
        {
            // Iterates a copy of the used cards, since each DeactivateFX call releases a card to
            // the pool inside the loop.
            foreach (var card in new List<Card>(cardPool.GetUsedObjects()))
            {
                DeactivateFX(card);
            }

            deck = new List<CardData.CardInfo>();
            discardPile = new List<CardData.CardInfo>();

            foreach (var card in GameInfoManager.instance.cardData.cardList)
            {
                if(card.cardType == Structs.CardType.Death) continue;

                for (int i = 0, n = card.cardsInDeck; i < n; i++)
                {
                    deck.Add(card);
                }
            }

            ShuffleDeck();
        }

        /// <summary>
        /// Needs a non-empty deck, because GetTopCard indexes Count - 1.
        /// </summary>
        public Card DrawCard()
        {
            var card = PlayCard(drawPos.position, drawPos.rotation);
            card.SetupCard(GetTopCard());
            return card;
        }

        /// <summary>
        /// The given info does not come from the deck list; the card flies to the hand after 0.1 s.
        /// </summary>
        public void DrawCard(CardData.CardInfo carta)
        {
            var card = PlayCard(drawPos.position, drawPos.rotation);
            card.SetupCard(carta);
            card.MoveToHand(0.1f);
        }

        public void AddCardToDeck(CardData.CardInfo card)
        {
            // The integer Random.Range excludes its maximum: with 5 cards the index is 0–4, so the
            // inserted card never becomes the top card unless the deck was empty.
            var randomIndex = Random.Range(0, deck.Count);
            
            deck.Insert(randomIndex, card);
        }

        public void DiscardCard(CardData.CardInfo cardInfo)
        {
            discardPile.Add(cardInfo);
        }

        private CardData.CardInfo GetTopCard()
        {
            // Takes the top card from the end of the list so removing it shifts no other elements.
            var card = deck[deck.Count - 1];
            deck.RemoveAt(deck.Count - 1);
            return card;
        }

        private void ShuffleDeck()
        {
            FenvotiaUtils.Shuffle(deck);
        }
        
        private void ShuffleDiscardIntoDeck()
        {
            foreach (var card in discardPile)
            {
                deck.Add(card);
            }
            
            ShuffleDeck();
            
            discardPile.Clear();
        }

        private Card GetCardFX()
        {
            return cardPool.Take();
        }

        public Card PlayCard(Vector3 pos, Quaternion rotation)
        {
            var cardFX = GetCardFX();

            cardFX.transform.position = pos;
            cardFX.transform.rotation = rotation;
            cardFX.gameObject.SetActive(true);

            return cardFX;
        }

        public Card PlayCard()
        {
            var cardFX = GetCardFX();

            cardFX.gameObject.SetActive(true);

            return cardFX;
        }

        public void Clear()
        {
            foreach (var card in new List<Card>(cardPool.GetUsedObjects()))
            {
                DeactivateFX(card);
            }
        }

        public void Stop(Card fx)
        {
            if (fx != null)
            {
                DeactivateFX(fx);
            }
        }

        /// <summary>
        /// The card is checked again after the wait, since Unity's null check also catches a
        /// destroyed object.
        /// </summary>
        public void StopWithDelay(Card fx, float delay)
        {
            if (fx != null)
            {
                StartCoroutine(WaitForStop(fx, delay));
            }
        }

        private IEnumerator WaitForStop(Card fx, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (fx != null)
            {
                DeactivateFX(fx);
            }
        }

        private void DeactivateFX(Card fx)
        {
            // The card is released before its transform is reset, so it comes back at the identity
            // local transform under its parent.
            cardPool.Release(fx);
            fx.transform.localPosition = Vector3.zero;
            fx.transform.localRotation = Quaternion.Euler(Vector3.zero);
            fx.transform.localScale = Vector3.one;
            fx.gameObject.SetActive(false);
        }
    }
}
