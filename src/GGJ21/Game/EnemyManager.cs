/*
 * Drives the enemy Animator and chooses which board card the enemy picks. ChooseCard runs a
 * coroutine: when the share of cards left in the deck drops below the current threshold,
 * _deathState advances and a zoom-out, a dialog and a state change play. It then waits for
 * GameState.Game and picks the leftmost board card. When that card is Death, it takes the next
 * non-empty space to its right, or refills the board when the deck can still draw.
 */
using System.Collections;
using System.Collections.Generic;
using GGJ21.Game.UI;
using UnityEngine;

namespace GGJ21.Game
{
    public class EnemyManager : MonoBehaviour
    {
        public Animator animator;
        
        /// <summary>
        /// Counts the thresholds already passed and selects the next one in CheckState; Setup
        /// resets it to 0.
        /// </summary>
        private int _deathState;
        
        public void Setup()
        {
            _deathState = 0;
        }
        
        public void ZoomToTable(bool seeTable)
        {
            animator.SetBool("SeeTable", seeTable);
        }

        public void CharacterState(int state)
        {
            animator.SetInteger("State", state);
        }
        
        public void HandPoint(int card = 0)
        {
            animator.SetInteger("PointCard", card);
        }

        public void ChooseCard()
        {
            StartCoroutine(PickCardAnimation());
        }

        /// <summary>
        /// Example: 11 of 16 cards left at state 0 gives 0.6875 &lt; 0.75, so true. From state 3 on
        /// the threshold stays 0, and a non-negative ratio is never below it.
        /// </summary>
        private bool CheckState()
        {
            float health = 0;

            switch (_deathState)
            {
                case 0:
                    health = 0.75f;
                    break;
                case 1:
                    health = 0.5f;
                    break;
                case 2:
                    health = 0.25f;
                    break;
            }

            // The float cast avoids integer division, which would give 0 for any ratio below one.
            return (float) GameDirector.instance.deckManager.RemainingCards /
                   GameDirector.instance.deckManager.MaxDeckSize < health;
        }

        private IEnumerator PickCardAnimation()
        {
            if(CheckState())
            {
                _deathState++;
                
                ZoomToTable(false);

                yield return new WaitForSeconds(2f);

                MenuDirector.instance.panelDialog.DoDialog(true,"You are making me mad");
                
                // The animator's State receives the new threshold count, from 1 up.
                CharacterState(_deathState);
                
                yield return new WaitForSeconds(1f);
                
                ZoomToTable(true);
                
                yield return new WaitForSeconds(2f);
            }
            
            yield return new WaitForSeconds(1f);

            // GameState returns to Game when a checked card lands on the board.
            yield return new WaitUntil(() => GameDirector.instance.GameState == Structs.GameState.Game);

            if (GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.CardInSpace.CardInfo.cardType == Structs.CardType.Death)
            {
                var isUsed = false;
                // Scans the spaces to the right of the leftmost one and picks the first non-empty
                // space.
                for (var i = GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.CardOrder + 1;
                    i < GameDirector.instance.boardManager.boardCardList.Count && !isUsed;
                    i++)
                {
                    if (GameDirector.instance.boardManager.boardCardList[i].IsEmpty) continue;
                    GameDirector.instance.boardManager.boardCardList[i].PickCard();
                    isUsed = true;
                }

                if (!isUsed)
                {
                    if(GameDirector.instance.deckManager.CanDraw)
                    {
                        // With no card to the right, the board is refilled and given 1.5 s before
                        // the leftmost space is checked again.
                        GameDirector.instance.boardManager.CheckBoard(true);
                        yield return new WaitForSeconds(1.5f);
                        if (GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.CardInSpace.CardInfo.cardType == Structs.CardType.Death)
                        {
                            // Takes the first card to the right of the leftmost space, where the
                            // refill starts.
                            GameDirector.instance.boardManager.boardCardList.Find(x => !x.IsEmpty && x.CardOrder > GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.CardOrder).PickCard();
                        }
                        else
                        {
                            GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.PickCard();
                        }

                    }
                    else
                    {
                        // With nothing left to draw, the enemy has to take the Death card itself.
                        GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.PickCard();
                    }
                }
            }
            else
            {
                GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.PickCard();
            }
        }
    }
}
