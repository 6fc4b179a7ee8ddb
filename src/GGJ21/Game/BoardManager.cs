/*
 * Tracks which board spaces hold cards and deals cards from the deck into empty ones. Dealing runs
 * as a coroutine that keeps GameDirector's state at Setup until the last card lands and then sets
 * it back to Game. Because CanPlayCard requires Game, no card can be played while the board fills.
 */
using System.Collections;
using System.Collections.Generic;
using DefaultNamespace.Game;
using UnityEngine;
using UnityEngine.Serialization;

namespace GGJ21.Game
{
    public class BoardManager : MonoBehaviour
    {
        public List<BoardCardSpace> boardCardList;

        public int CardsInTable
        {
            get
            {
                int count = 0;
                foreach (var cardSpace in boardCardList)
                {
                    if (!cardSpace.IsEmpty)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Returns the first occupied space by list index, or null when the table is empty.
        /// </summary>
        public BoardCardSpace GetMostLeftBoardCardSpace
        {
            get
            {
                for (var i = 0; i < boardCardList.Count; i++)
                {
                    if (boardCardList[i].IsEmpty == false)
                    {
                        return boardCardList[i];
                    }
                }

                return null;
            }
        }

        public void SetupBoard()
        {
            for (int i = 0; i < boardCardList.Count; i++)
            {
                boardCardList[i].Setup(i);
            }
        }

        /// <summary>
        /// With cards still on the table and no forceFill, nothing happens and the state is left
        /// unchanged.
        /// </summary>
        public void CheckBoard(bool forceFill = false)
        {
            if (CardsInTable == 0 || forceFill)
            {
                GameDirector.instance.GameState = Structs.GameState.Setup;
                StartCoroutine(FillBoard());
            }
        }

        public void ShuffleTable()
        {
            GameDirector.instance.GameState = Structs.GameState.Setup;
            // Occupied spaces give their cards back to the deck first, so FillBoard deals a whole
            // new table.
            foreach (var cardSpace in boardCardList)
            {
                if (!cardSpace.IsEmpty)
                {
                    cardSpace.ReturnCardToDeck();
                }
            }
            StartCoroutine(FillBoard());
        }

        IEnumerator FillBoard()
        {
            // Deals from the last index down to 0 and pauses 0.4 s after each card, so three empty
            // spaces take about 1.2 s. Once the deck cannot draw, the remaining spaces stay empty.
            for (var i = boardCardList.Count - 1; i >= 0; i--)
            {
                if (boardCardList[i].IsEmpty && GameDirector.instance.deckManager.CanDraw)
                {
                    var card = GameDirector.instance.deckManager.DrawCard();
                    boardCardList[i].SetCard(card);
                    card.MoveToBoard(boardCardList[i].cardSpacePos);
                    yield return new WaitForSeconds(0.4f);
                }
            }

            // This line is reached even when nothing was dealt.
            GameDirector.instance.GameState = Structs.GameState.Game;
        }
    }
}
