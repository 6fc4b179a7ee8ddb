/*
 * Each test builds the example's scene with seed 1 through Host.Build and lets it settle. It then
 * drives the game by dragging hand cards onto the table or off it, clicking table spaces, or
 * calling turn and deck methods directly, and checks the hand, the five table spaces, the deck
 * count and the enemy's animator and dialog. Give puts a chosen card type into the hand so a test
 * need not depend on the shuffle beyond the opening deal. The assembly attribute runs tests one at
 * a time, since they share static state such as GameInfoManager.instance.
 */
using System.Collections.Generic;
using System.Linq;
using GGJ21.Example;
using GGJ21.Game;
using Structs;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GGJ21.Tests
{
    /// <summary>
    /// Rounds against Death, played through the example's scene. With seed 1 the table is Death,
    /// Temperance, Temperance, The Tower, The Tower and the hand Judgement, Justice, Justice,
    /// Temperance.
    /// </summary>
    public class GameTests
    {
        /// <summary>
        /// Every test starts from the state StartRound_IntroThenDeal checks: intro over, game state
        /// Game, five cards on the table and four in hand, with a card playable.
        /// </summary>
        internal static Host Start()
        {
            var host = Host.Build(1);
            host.Settle();
            return host;
        }

        /// <summary>
        /// List.Find gives null when no entry has that type, so a later .description or DrawCard
        /// call would get null.
        /// </summary>
        private static CardData.CardInfo Info(CardType type) => GameInfoManager.instance.cardData.cardList.Find(c => c.cardType == type);

        /// <summary>Deals a card of that type into the hand, as the opening hand's first card is.</summary>
        private static Card Give(Host host, CardType type)
        {
            // CardsInHand.Last() is read only after Settle, and relies on the drawn card being
            // appended at the end of the hand.
            host.director.deckManager.DrawCard(Info(type));
            host.Settle();
            return host.director.hand.CardsInHand.Last();
        }

        /// <summary>
        /// With ontoTable false the card is dropped elsewhere, which the tests expect to cancel the
        /// play and send the card back to its slot.
        /// </summary>
        private static void Play(Host host, Card card, bool ontoTable = true)
        {
            host.Drag(card, ontoTable);
            host.Settle();
        }

        /// <summary>
        /// Both the opening deal and the deal after a lost round must end here: four cards with
        /// Judgement first, five on the table and 23 left in the deck.
        /// </summary>
        private static void AssertNewDeal(Host host)
        {
            var d = host.director;
            Assert.Equal(4, d.hand.CardsInHand.Count);
            Assert.Equal(CardType.Judgement, d.hand.CardsInHand[0].CardInfo.cardType);
            Assert.Equal(5, d.boardManager.CardsInTable);
            // 30 cards less 3 drawn and 5 on the table, plus Death.
            Assert.Equal(23, d.deckManager.RemainingCards);
            Assert.True(d.CanPlayCard);
        }

        /// <summary>
        /// blocksRaycasts true means the card can be picked up again after it returned; the sibling
        /// index is its slot in the hand layout.
        /// </summary>
        private static void AssertInSlot(Host host, Card card, int slot)
        {
            Assert.Contains(card, host.director.hand.CardsInHand);
            Assert.Same(host.director.hand.layGroup.transform, card.transform.parent);
            Assert.Equal(slot, card.transform.GetSiblingIndex());
            Assert.True(card.canvasGroup.blocksRaycasts);
        }

        [Fact]
        public void StartRound_IntroThenDeal()
        {
            var host = Start();
            var d = host.director;
            Assert.Contains("dialog: \"I wanna play a game\"", host.State());
            Assert.Equal(0, host.menu.panelFade.backImage.color.a, 3);
            Assert.True(d.enemyManager.animator.GetBool("SeeTable"));
            Assert.Equal(GameState.Game, d.GameState);
            AssertNewDeal(host);
            for (var i = 0; i < 4; i++)
            {
                AssertInSlot(host, d.hand.CardsInHand[i], i);
                // Slots are 190 apart and centred on the hand: i = 0..3 gives x = -285, -95, 95,
                // 285.
                Assert.Equal(-285 + 190 * i, d.hand.CardsInHand[i].transform.localPosition.x, 1);
            }
            foreach (var space in d.boardManager.boardCardList)
                Assert.Equal(space.cardSpacePos.position.x, space.CardInSpace.transform.position.x, 1);
        }

        [Fact]
        public void Deck_HoldsCopiesOfEachCardButDeathShuffled()
        {
            var deck = Start().director.deckManager;
            // SetupDeck builds the deck again, so drawing until CanDraw is false sees every card
            // once.
            deck.SetupDeck();
            var drawn = new List<CardType>();
            while (deck.CanDraw) drawn.Add(deck.DrawCard().CardInfo.cardType);

            var list = GameInfoManager.instance.cardData.cardList;
            foreach (var info in list)
                Assert.Equal(info.cardType == CardType.Death ? 0 : info.cardsInDeck, drawn.Count(t => t == info.cardType));
            Assert.Equal(deck.MaxDeckSize, drawn.Count);
            // The drawn order must differ from the same cards sorted by their place in cardList,
            // so an unshuffled deck fails here.
            Assert.NotEqual(drawn.OrderBy(t => list.FindIndex(c => c.cardType == t)).ToList(), drawn);
        }

        [Fact]
        public void PlayJustice_DeathTakesTwoTurns()
        {
            var host = Start();
            var d = host.director;
            // Index 1 is a Justice in the seeded hand Judgement, Justice, Justice, Temperance.
            var justice = d.hand.CardsInHand[1];
            Play(host, justice);
            Assert.DoesNotContain(justice, d.hand.CardsInHand);
            Assert.False(justice.gameObject.activeSelf);
            // Death passes over itself and takes both Temperances.
            Assert.Equal(new[] {false, true, true, false, false}, d.boardManager.boardCardList.Select(s => s.IsEmpty));
            // Four cards, less Justice, plus the two Temperances Death passed on: 4 - 1 + 2 = 5.
            Assert.Equal(5, d.hand.CardsInHand.Count);
            Assert.True(d.CanPlayCard);
        }

        [Fact]
        public void PlayCards_JudgementTowerMadmanWheel()
        {
            var host = Start();
            var d = host.director;
            var board = d.boardManager;
            var deck = d.deckManager;
            var table = board.boardCardList.Select(s => s.CardInSpace).ToList();

            // Judgement leaves the table as it was and only costs the card: 4 - 1 = 3 in hand.
            Play(host, d.hand.CardsInHand[0]);
            Assert.Equal(table, board.boardCardList.Select(s => s.CardInSpace));
            Assert.Equal(3, d.hand.CardsInHand.Count);
            Assert.True(d.CanPlayCard);

            // The Tower reveals the leftmost table card; it is read before the play so its
            // movement can be followed.
            var shown = board.GetMostLeftBoardCardSpace.CardInSpace;
            host.Drag(Give(host, CardType.Tower), true);
            // One second in, the card is lifted to z = -500 and no card can be played; after
            // settling it is back over space 0 at z = 0.
            host.Wait(1);
            Assert.Equal(-500, shown.transform.position.z, 1);
            Assert.False(d.CanPlayCard);
            host.Settle();
            Assert.Equal(board.boardCardList[0].transform.position.x, shown.transform.position.x, 1);
            Assert.Equal(0, shown.transform.position.z, 1);
            Assert.Equal(table, board.boardCardList.Select(s => s.CardInSpace));

            var cards = deck.RemainingCards;
            // Madman empties space 0: the shown card goes back to the deck (one more card) and is
            // deactivated, leaving four on the table.
            Play(host, Give(host, CardType.Madman));
            Assert.True(board.boardCardList[0].IsEmpty);
            Assert.Equal(4, board.CardsInTable);
            Assert.Equal(cards + 1, deck.RemainingCards);
            Assert.False(shown.gameObject.activeSelf);

            Play(host, Give(host, CardType.WheelOfFortune));
            Assert.Equal(5, board.CardsInTable);
            // Wheel of Fortune returns the four table cards and deals five: cards + 1 + 4 - 5 =
            // cards, and the player has the turn again.
            Assert.Equal(cards + 1 + 4 - 5, deck.RemainingCards);
            Assert.True(d.PlayerTurn);
        }

        [Fact]
        public void Madman_RefillsOnlyAnEmptiedTable()
        {
            var host = Start();
            var board = host.director.boardManager;
            // Spaces 1 to 4 are emptied, leaving only Death in space 0; Madman must still end with
            // five cards on the table.
            foreach (var space in board.boardCardList.Skip(1)) space.ReturnCardToDeck();
            Play(host, Give(host, CardType.Madman));
            Assert.Equal(5, board.CardsInTable);
        }

        [Fact]
        public void CancelledPlays_FlyBackToTheirSlot()
        {
            var host = Start();
            var d = host.director;
            var justice = d.hand.CardsInHand[1];
            // Dropped off the table, Justice is not played and returns to slot 1.
            Play(host, justice, false);
            AssertInSlot(host, justice, 1);

            var death = Give(host, CardType.Death);
            // Death from the hand cannot be played: it returns to slot 4, after the four dealt
            // cards, and the table keeps five cards.
            Play(host, death);
            AssertInSlot(host, death, 4);
            Assert.Equal(5, d.boardManager.CardsInTable);

            // After EndTurn it is Death's turn, so a play onto the table is refused and the card
            // flies back.
            d.EndTurn();
            Play(host, justice);
            AssertInSlot(host, justice, 1);
            // A played card dealt again from the pool: dropped off the table, it is not played.
            Play(host, d.hand.CardsInHand[3]);
            var dealt = Give(host, CardType.Tower);
            Play(host, dealt, false);
            AssertInSlot(host, dealt, d.hand.CardsInHand.Count - 1);
            // Among the hand layout's active children, each must carry a Card, so no other active
            // object is left there after the cancelled drag.
            Assert.All(Enumerable.Range(0, d.hand.layGroup.transform.childCount).Select(d.hand.layGroup.transform.GetChild)
                .Where(t => t.gameObject.activeSelf), t => Assert.NotNull(t.GetComponent<Card>()));
        }

        [Fact]
        public void Hover_ShowsDescriptionAndLiftsCard()
        {
            var host = Start();
            var card = host.director.hand.CardsInHand[0];
            var y = card.transform.position.y;
            // Hovering shows the description panel, lifts the card 0.5 in y and scales it to 1.2;
            // leaving hides the panel and restores scale 1.
            card.OnPointerEnter(new PointerEventData());
            Assert.True(card.cardInfoBack.gameObject.activeSelf);
            Assert.Equal(Info(CardType.Judgement).description, card.cardInfoText.text);
            Assert.Equal(y + 0.5f, card.transform.position.y, 3);
            Assert.Equal(1.2f, card.transform.localScale.x, 3);
            card.OnPointerExit(new PointerEventData());
            Assert.False(card.cardInfoBack.gameObject.activeSelf);
            Assert.Equal(1, card.transform.localScale.x, 3);
        }

        [Fact]
        public void DeathsTurn_RevealsLeftmostCardThatIsNotDeath()
        {
            var host = Start();
            var d = host.director;
            // Space 1 holds the first Temperance, the leftmost table card that is not Death.
            var space = d.boardManager.boardCardList[1];
            var picked = space.CardInSpace;
            // Drag without Settle, so the turn can be seen passing to Death before the reveal
            // runs; index 3 is the hand's Temperance.
            host.Drag(d.hand.CardsInHand[3], true);
            Assert.False(d.PlayerTurn);
            // Two seconds in, the picked card is at z = -500 and scaled to 1.5; once settled it
            // sits in the hand layout and the player can play.
            host.Wait(2);
            Assert.Equal(new Vector3(0, 0, -500).z, picked.transform.position.z, 1);
            Assert.Equal(1.5f, picked.transform.localScale.x, 3);
            host.Settle();
            Assert.True(space.IsEmpty);
            Assert.False(d.boardManager.boardCardList[0].IsEmpty);
            Assert.Contains(picked, d.hand.CardsInHand);
            Assert.Same(d.hand.layGroup.transform, picked.transform.parent);
            Assert.True(d.CanPlayCard);
        }

        [Fact]
        public void DeathsTurn_FullHandDiscardsTheCard()
        {
            var host = Start();
            var d = host.director;
            // Three Towers make seven in hand; after playing Temperance six remain, and the card
            // Death picks is deactivated instead of joining the hand.
            for (var i = 0; i < 3; i++) Give(host, CardType.Tower);
            var picked = d.boardManager.boardCardList[1].CardInSpace;
            Play(host, d.hand.CardsInHand[3]);
            Assert.Equal(6, d.hand.CardsInHand.Count);
            Assert.DoesNotContain(picked, d.hand.CardsInHand);
            Assert.False(picked.gameObject.activeSelf);
        }

        [Fact]
        public void DeathsTurn_RefillsTheTable()
        {
            var host = Start();
            var d = host.director;
            var board = d.boardManager;
            var deck = d.deckManager;
            // Only Death left: the table is refilled from the last space and the first card right of
            // Death is taken, even when the deck fills only two spaces.
            foreach (var space in board.boardCardList.Skip(1)) space.ReturnCardToDeck();
            while (deck.RemainingCards > 2) deck.Stop(deck.DrawCard());
            Play(host, d.hand.CardsInHand[3]);
            // Two cards fill spaces 3 and 4 from the last space; Death takes space 3, the first
            // card right of itself, so the hand is 4 - 1 + 1 = 4.
            Assert.Equal(new[] {false, true, true, true, false}, board.boardCardList.Select(s => s.IsEmpty));
            Assert.Equal(4, d.hand.CardsInHand.Count);

            // The last card taken: the table is dealt again, here with Death alone.
            board.boardCardList[0].ReturnCardToDeck();
            Play(host, Give(host, CardType.Temperance));
            Assert.Equal(CardType.Death, board.GetMostLeftBoardCardSpace.CardInSpace.CardInfo.cardType);
            Assert.Equal(0, deck.RemainingCards);
        }

        [Fact]
        public void JusticesExtraTurn_EndsWithTheRound()
        {
            var host = Start();
            var d = host.director;
            var deck = d.deckManager;
            foreach (var space in d.boardManager.boardCardList.Skip(1)) space.ReturnCardToDeck();
            while (deck.CanDraw) deck.Stop(deck.DrawCard());
            // Judgement first, leaving the second Justice at index 0 for the next play.
            Play(host, d.hand.CardsInHand[0]);
            // Death turns itself up on the first of its two turns: the round is lost.
            Play(host, d.hand.CardsInHand[0]);
            AssertNewDeal(host);
            Play(host, Give(host, CardType.Temperance));
            // Four dealt, one given, one played, one taken by Death: 5, so the second turn owed
            // from the lost round was not carried over.
            Assert.Equal(5, d.hand.CardsInHand.Count);
        }

        [Fact]
        public void DeathsTurn_AngerRisesAsTheDeckRunsDown()
        {
            var host = Start();
            var d = host.director;
            var deck = d.deckManager;
            // Pairs of cards left and expected animator State: 0 at 23, 1 from 22, 2 at 14, 3 at
            // 7.
            foreach (var (left, state) in new[] {(23, 0), (22, 1), (15, 1), (14, 2), (7, 3)})
            {
                while (deck.RemainingCards > left) deck.Stop(deck.DrawCard());
                d.EndTurn();
                host.Settle();
                Assert.Equal(state, d.enemyManager.animator.GetInteger("State"));
                // The angry line is expected each time State rises (22, 14, 7), but not at 15,
                // where State stays 1.
                Assert.Equal(state > 0 && left != 15, host.State().Contains("dialog: \"You are making me mad\""));
                Assert.True(d.enemyManager.animator.GetBool("SeeTable"));
            }
        }

        [Fact]
        public void DeathTurnedUp_JudgementSavesElseTheRoundIsLost()
        {
            var host = Start();
            var d = host.director;
            var deck = d.deckManager;
            var cards = deck.RemainingCards;
            // A card from the deck is made Death and turned up; Judgement in hand is spent to save
            // the round, and Death goes back into the deck.
            var death = deck.PlayCard();
            death.SetupCard(Info(CardType.Death));
            death.RevealCard();
            host.Settle();
            Assert.DoesNotContain(d.hand.CardsInHand, c => c.CardInfo.cardType == CardType.Judgement);
            Assert.Equal(cards + 1, deck.RemainingCards);
            Assert.False(death.gameObject.activeSelf);
            Assert.Equal(4, d.boardManager.CardsInTable);

            // With no Judgement left, the second Death turned up loses the round and the game
            // deals again.
            death = deck.PlayCard();
            death.SetupCard(Info(CardType.Death));
            death.RevealCard();
            host.Settle();
            AssertNewDeal(host);
        }

        [Fact]
        public void PickTableCard_DestroysItAndDeathWinsTheRound()
        {
            var host = Start();
            var d = host.director;
            var board = d.boardManager.boardCardList;
            var tower = board[4].CardInSpace;
            var cards = d.deckManager.RemainingCards;
            // Clicking space 4 deactivates its Tower without returning it to the deck, and the
            // click ends the player's turn.
            board[4].OnPointerClick(new PointerEventData());
            host.Settle();
            Assert.False(tower.gameObject.activeSelf);
            Assert.Equal(cards, d.deckManager.RemainingCards);
            // The turn ended: Death took a Temperance.
            Assert.True(board[1].IsEmpty);
            Assert.Equal(5, d.hand.CardsInHand.Count);

            d.EndTurn();
            var kept = board[3].CardInSpace;
            // During Death's turn a click leaves the space's card in place.
            board[3].OnPointerClick(new PointerEventData());
            Assert.Same(kept, board[3].CardInSpace);
            host.Settle();

            // Space 0 holds Death: picking it lets Death win the round, so play is blocked at once
            // and a new deal follows.
            board[0].OnPointerClick(new PointerEventData());
            host.Wait(1);
            Assert.False(d.CanPlayCard);
            host.Settle();
            AssertNewDeal(host);
        }
    }
}
