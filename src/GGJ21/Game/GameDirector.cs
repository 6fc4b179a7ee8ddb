/*
 * Runs the match as a singleton reached through instance. Awake chains a fade, an opening dialog
 * and a table zoom into DrawInitialHand, which builds the deck and hand and then calls InitGame to
 * deal the board. EndTurn flips the turn between player and enemy, and PlayCard applies card
 * effects that either end the turn or act on the board.
 */
using System.Collections;
using System.Collections.Generic;
using GGJ21.Game.UI;
using UnityEngine;

namespace GGJ21.Game
{
    public class GameDirector : MonoBehaviour
    {
        public static GameDirector instance;
        public Hand hand;
        public CameraManager cameraManager;
        public DeckManager deckManager;
        public EnemyManager enemyManager;
        public BoardManager boardManager;

        /// <summary>
        /// Counts extra turns owed to the enemy side; each one is spent when the enemy ends a turn.
        /// </summary>
        private int _deathExtraTurn;
        private bool _playerTurn;
        private Structs.GameState _gameState;

        public bool PlayerTurn => _playerTurn;

        public Structs.GameState GameState
        {
            get => _gameState;
            set => _gameState = value;
        }

        /// <summary>
        /// This is false during Menu and Setup, so input waits until dealing has finished.
        /// </summary>
        public bool CanPlayCard => _playerTurn && _gameState == Structs.GameState.Game;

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

            _gameState = Structs.GameState.Menu;

            MenuDirector.instance.panelFade.DoFade(2, () =>
            {
                MenuDirector.instance.panelDialog.DoDialog(true, "I wanna play a game", () =>
                {
                    enemyManager.ZoomToTable(true);
                    StartCoroutine(DrawInitialHand());
                });
            });
        }

        private void InitGame()
        {
            _gameState = Structs.GameState.Setup;
            _playerTurn = true;
            _deathExtraTurn = 0;
            enemyManager.Setup();
            boardManager.SetupBoard();
            // If the board is empty, this starts a fill whose end sets the state to Game. It is
            // still the player's turn, so StartTurn does nothing.
            boardManager.CheckBoard();
            StartTurn();
        }

        public void GameOver(bool win)
        {
            // Play is blocked until the new deal is on the table.
            _gameState = Structs.GameState.Setup;
            StartCoroutine(DrawInitialHand());
        }

        public void StartTurn()
        {
            if (_playerTurn == false)
            {
                enemyManager.ChooseCard();
            }
        }

        public void EndTurn()
        {
            _gameState = Structs.GameState.Game;
            // Example: the player plays Justice, which raises the count to 1, and this call flips
            // the turn to the enemy. When the enemy ends its turn, the count drops to 0 and the
            // enemy plays again. The next end of turn flips back to the player.
            if (!_playerTurn && _deathExtraTurn > 0)
            {
                _deathExtraTurn -= 1;
            }
            else
            {
                _playerTurn = !_playerTurn;
            }

            boardManager.CheckBoard();
            StartTurn();
        }

        public void PlayCard(CardData.CardInfo cardInfo)
        {
            switch (cardInfo.cardType)
            {
                case Structs.CardType.Justice:
                    _deathExtraTurn += 1;
                    EndTurn();
                    break;
                case Structs.CardType.Temperance:
                    EndTurn();
                    break;
                case Structs.CardType.Tower:
                    // Tower and Madman act on the leftmost card and need a card on the board.
                    // Neither one ends the turn here, and Madman refills the board only if it is
                    // left empty.
                    boardManager.GetMostLeftBoardCardSpace.CardInSpace.CheckCard();
                    break;
                case Structs.CardType.Madman:
                    boardManager.GetMostLeftBoardCardSpace.ReturnCardToDeck();
                    boardManager.CheckBoard();
                    break;
                case Structs.CardType.WheelOfFortune:
                    boardManager.ShuffleTable();
                    break;
            }
        }

        public void DrawPreviewEffect(CardData.CardInfo cardInfo, bool show)
        {
        }

        private IEnumerator DrawInitialHand()
        {
            yield return new WaitForSeconds(1);
            deckManager.SetupDeck();
            hand.Setup();

            // cardList[0] is drawn directly first. The loop then draws initialHandSize - 1 more
            // cards into the hand, for example 4 more for a size of 5.
            deckManager.DrawCard(GameInfoManager.instance.cardData.cardList[0]);
            yield return new WaitForSeconds(0.3f);

            for (var i = 0; i < GameInfoManager.instance.gameplayParams.initialHandSize - 1; i++)
            {
                deckManager.DrawCard().MoveToHand(0.1f);
                yield return new WaitForSeconds(0.3f);
            }

            // The last entry of cardList is added only after the hand is dealt, so it cannot be
            // among the draws above.
            deckManager.AddCardToDeck(
                GameInfoManager.instance.cardData.cardList[GameInfoManager.instance.cardData.cardList.Count - 1]);

            InitGame();
        }
    }
}
