/*
 * Drives one pooled card's visuals and movement: it flies from the draw point to a reveal pose,
 * then on to the hand, the board, back into the deck or back to the pool, and it can also be
 * dragged out of the hand to play it. SetupCard fills the sprites and text from a
 * CardData.CardInfo. The reveal, check and death animations finish in tween callbacks that call
 * into GameDirector to end the turn or the game. A card is returned to the pool through
 * deckManager.Stop. While a card is in flight its canvas draws at sorting order 500, and the order
 * is reset when it lands.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FenvotiaPool;
using DG.Tweening;
using GGJ21.Game.UI;
using Structs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GGJ21.Game
{
    public class Card : MonoBehaviour, IPooleableObject, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Read-only view of the info last passed to SetupCard; hand filters and EnemyManager read
        /// cardType through it.
        /// </summary>
        public CardData.CardInfo CardInfo => _myCardInfo;

        public Text cardInfoText;
        public Image cardInfoBack;
        public Image cardFrontSkin;
        public Image cardBackSkin;
        public Canvas canvas;
        public CanvasGroup canvasGroup;
        public LayoutElement layout;

        /// <summary>
        /// Set true only by OnMoveCard(true) at drag start; triggers and OnEndDrag ignore events
        /// while it is false.
        /// </summary>
        [HideInInspector] public bool isDragging;
        /// <summary>
        /// Decides play versus return at drag end; cleared at drag start, set to Game on entering a
        /// "GameArea" trigger, and cleared again on leaving it.
        /// </summary>
        [HideInInspector] public DropArea dropArea;

        private CardData.CardInfo _myCardInfo;
        /// <summary>
        /// Hand slot reserved for this card, created by MoveToHand or OnBeginDrag and destroyed
        /// when the card lands in ReturnToHand or is played in PlayCard.
        /// </summary>
        private LayoutElement _placeholder;
        /// <summary>
        /// Transform the card is re-parented to when ReturnToHand finishes.
        /// </summary>
        private Transform _parentToReturnTo;

        private void Start()
        {
            canvas.sortingLayerName = "Cards";
        }

        public void SetupCard(CardData.CardInfo cardInfo)
        {
            // A reused pooled card gets full opacity, and its info back is hidden until
            // OnPointerEnter shows it.
            canvasGroup.alpha = 1f;

            _myCardInfo = cardInfo;
            cardFrontSkin.sprite = _myCardInfo.frontArtwork;
            cardBackSkin.sprite = _myCardInfo.backArtwork;
            cardInfoBack.gameObject.SetActive(false);

            cardInfoText.text = cardInfo.description;
        }

        /// <summary>
        /// Flips the card away, then either ends the game as a win on a death card or returns the
        /// card to the pool and ends the turn.
        /// </summary>
        public void DeathDestroyCard()
        {
            // The three tweens run in parallel, and only the 0.5 s move, the longest of them,
            // drives what happens next.
            transform.DOScale(Vector3.one * 1.5f, 0.45f).SetEase(Ease.InCubic);
            transform.DORotate(new Vector3(0f, 180f, 0f), 0.4f).SetEase(Ease.InBounce);
            transform.DOMove(new Vector3(0f, 0f, -500f), 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                transform.localScale = Vector3.one;
                if (_myCardInfo.cardType == CardType.Death)
                {
                    // The round is won and a new one is dealt, so no turn follows.
                    GameDirector.instance.GameOver(true);
                    return;
                }

                // Stop releases the card to the pool and resets its transform.
                GameDirector.instance.deckManager.Stop(this);
                GameDirector.instance.EndTurn();
            });
        }

        public void RevealCard()
        {
            GameDirector.instance.GameState = GameState.Reveal;
            // Override sorting at 500 draws the card above other canvases on the "Cards" layer
            // while it is enlarged.
            canvas.overrideSorting = true;
            canvas.sortingOrder = 500;

            transform.DOScale(Vector3.one * 1.5f, 0.5f).SetEase(Ease.InCubic);
            transform.DORotate(Vector3.zero, 0.4f).SetEase(Ease.InBounce);
            transform.DOMove(new Vector3(0f, 0f, -500f), 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                // Reset before the card flies on, since MoveToHand and MoveToDeck sort it on top
                // until they land.
                canvas.sortingOrder = 0;
                canvas.overrideSorting = false;
                if (_myCardInfo.cardType == CardType.Death)
                {
                    // A revealed Death card is cancelled by the first Judgement card in the hand;
                    // that Judgement card is used up and pooled.
                    var cardsToUse = GameDirector.instance.hand.CardsInHand.Where(x=>x._myCardInfo.cardType == CardType.Judgement).ToList();
                    if (cardsToUse.Count >= 1)
                    {
                        GameDirector.instance.hand.UseCard(cardsToUse[0]);
                        GameDirector.instance.deckManager.Stop(cardsToUse[0]);
                        // MoveToDeck inserts the Death info back into the deck at a random index,
                        // then pools this visual card.
                        MoveToDeck();
                    }
                    else
                    {
                        // The round is lost and a new one is dealt, so no turn follows.
                        GameDirector.instance.GameOver(false);
                        return;
                    }
                }
                else if(GameDirector.instance.hand.CanGetMoreCards)
                {
                    MoveToHand(1f);
                }
                else
                {
                    GameDirector.instance.deckManager.Stop(this);
                }
                // Reached after every branch except a loss, so each reveal ends the turn once.
                GameDirector.instance.EndTurn();
            });
        }

        /// <summary>
        /// Shows the card enlarged at the centre for about a second, then lays it on the leftmost
        /// board space. On landing it sets GameState back to Game, which EnemyManager waits for
        /// before picking.
        /// </summary>
        public void CheckCard()
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = 500;
            GameDirector.instance.GameState = GameState.Reveal;
            
            transform.DOScale(Vector3.one * 1.5f, 0.5f).SetEase(Ease.InCubic);
            transform.DORotate(Vector3.zero, 0.4f).SetEase(Ease.InBounce);
            transform.DOMove(new Vector3(0f, 0f, -500f), 0.5f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                // SetDelay(1f) holds the card enlarged at the centre for one second before the
                // second flight.
                transform.DOScale(Vector3.one, 0.5f).SetDelay(1f).SetEase(Ease.InCubic);
                // The target space is read when these tweens are created, not when they start
                // after the delay.
                transform.DORotate(GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.transform.rotation.eulerAngles, 0.3f).SetDelay(1f).SetEase(Ease.InBounce);
                transform.DOMove(GameDirector.instance.boardManager.GetMostLeftBoardCardSpace.transform.position, 0.5f).SetDelay(1f).SetEase(Ease.InCubic).OnComplete(() =>
                {
                    GameDirector.instance.GameState = GameState.Game;
                    canvas.overrideSorting = false;
                    canvas.sortingOrder = 0;
                });
            });
        }

        /// <summary>
        /// The info goes back into the deck before the flight, so RemainingCards changes at once;
        /// the visual card is pooled when it arrives.
        /// </summary>
        public void MoveToDeck()
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = 500;
            GameDirector.instance.deckManager.AddCardToDeck(_myCardInfo);
            transform.DOMove(GameDirector.instance.deckManager.drawPos.position, 0.2f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                canvas.overrideSorting = false;
                canvas.sortingOrder = 0;
                GameDirector.instance.deckManager.Stop(this);
            });
        }

        public void MoveToBoard(Transform target)
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = 500;
            // The card starts face-down (180° about y) and turns to the target's local angles as
            // it moves.
            transform.rotation = Quaternion.Euler(0f,180f,0f);
            transform.DOLocalRotate(target.localEulerAngles, 0.3f).SetEase(Ease.InBounce);
            transform.DOMove(target.position, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                canvas.overrideSorting = false;
                canvas.sortingOrder = 0;
                transform.SetParent(target);
                // Board cards stop blocking raycasts, so they take no drag or hover events.
                canvasGroup.blocksRaycasts = false;
            });
        }

        public void MoveToHand(float delay)
        {
            canvas.overrideSorting = true;
            canvas.sortingOrder = 500;
            // Reserving the slot first gives the flight a target position; CardToHand registers
            // the card in the hand before it arrives.
            _placeholder = GameDirector.instance.hand.CreatePlaceHolder(layout);
            _parentToReturnTo = GameDirector.instance.hand.layGroup.transform;
            canvasGroup.blocksRaycasts = false;
            GameDirector.instance.hand.CardToHand(this);
            StartCoroutine(ReturnToHand(delay));
        }

        /// <summary>
        /// Shared by MoveToHand and by a failed drop, and it needs _placeholder to be set. The card
        /// tweens to the placeholder, then takes its sibling index and destroys it, so the layout
        /// group reflows with the card in that slot.
        /// </summary>
        private IEnumerator ReturnToHand(float delay)
        {
            yield return new WaitForSeconds(delay);
            transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InCubic);
            transform.DORotate(_placeholder.transform.rotation.eulerAngles, 0.3f).SetEase(Ease.InBounce);
            transform.DOMove(_placeholder.transform.position, 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                canvas.overrideSorting = false;
                canvas.sortingOrder = 0;
                transform.SetParent(_parentToReturnTo);
                // The index is read here, before the placeholder is destroyed on the next step.
                transform.SetSiblingIndex(_placeholder.transform.GetSiblingIndex());
                canvasGroup.blocksRaycasts = true;
                Destroy(_placeholder.gameObject);
            });
        }

        private void OnMoveCard(bool pressed)
        {
            if (pressed)
            {
                isDragging = true;
                dropArea = DropArea.None;
            }
            else
            {
                isDragging = false;
                // A card is played only when it is dropped on the game area while GameDirector
                // allows play; Death cards can never be played by dragging.
                if (dropArea == DropArea.Game && GameDirector.instance.CanPlayCard && _myCardInfo.cardType != CardType.Death)
                {
                    PlayCard();
                }
                else
                {
                    StartCoroutine(ReturnToHand( 0f));
                }
            }
        }

        /// <summary>
        /// Order: clear the preview, apply the effect, remove the card from the hand, discard its
        /// info, drop the placeholder that ReturnToHand would otherwise destroy, and pool the card.
        /// </summary>
        private void PlayCard()
        {
            GameDirector.instance.DrawPreviewEffect(_myCardInfo, false);
            GameDirector.instance.PlayCard(_myCardInfo);
            GameDirector.instance.hand.UseCard(this);
            GameDirector.instance.deckManager.DiscardCard(_myCardInfo);
            Destroy(_placeholder.gameObject);
            GameDirector.instance.deckManager.Stop(this);
        }

        /// <summary>
        /// Unity raises trigger callbacks only for collider pairs where at least one side is a
        /// trigger and one has a Rigidbody.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (isDragging && other.gameObject.CompareTag("GameArea"))
            {
                GameDirector.instance.DrawPreviewEffect(_myCardInfo, true);
                dropArea = DropArea.Game;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (isDragging && other.gameObject.CompareTag("GameArea"))
            {
                GameDirector.instance.DrawPreviewEffect(_myCardInfo, false);
                // Clears the area only if it still points at the game area.
                if(dropArea == DropArea.Game)
                    dropArea = DropArea.None;
            }
        }

        #region Dragging

        public void OnBeginDrag(PointerEventData eventData)
        {
            // When play is not allowed nothing is set up and isDragging stays false, so OnDrag and
            // OnEndDrag do nothing.
            if (GameDirector.instance.CanPlayCard)
            {
                OnMoveCard(true);

                _placeholder = GameDirector.instance.hand.CreatePlaceHolder(layout);

                // The placeholder takes the card's index so the hand keeps a gap where the card
                // was.
                _placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
                _parentToReturnTo = transform.parent;
                // Moving to the grandparent lifts the card out of the hand's layout group so it
                // can follow the pointer.
                transform.SetParent(transform.parent.parent);
                canvasGroup.blocksRaycasts = false;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (GameDirector.instance.CanPlayCard)
                if (isDragging)
                {
                    var mousePos = Input.mousePosition;

                    // Only x and y of the world point are used. The 2.5-unit offset along the
                    // card's down direction keeps the pointer near the card's upper part.
                    var moveVector = Camera.main.ScreenToWorldPoint(mousePos) + (-transform.up * 2.5f);

                    // z is pinned 10 units below the hand's z on every drag event.
                    transform.position = new Vector3(moveVector.x, moveVector.y,
                        GameDirector.instance.hand.transform.position.z - 10f);

                    // Tilt follows local x: at x = -200 the angle is 0°, at x = 0 it is -8°, and
                    // at x = -400 it is +8°.
                    var tiltAngle = (transform.localPosition.x + 200f) * -0.04f;
                    // Rebuilding the rotation from z alone removes any x or y rotation left from
                    // earlier tweens.
                    transform.rotation = Quaternion.Euler(Vector3.forward * tiltAngle);
                }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (isDragging)
            {
                OnMoveCard(false);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            cardInfoBack.gameObject.SetActive(true);
            // Lifts the card by 0.5 units and scales it to 1.2 while the pointer is over it;
            // OnPointerExit applies the reverse.
            transform.position += transform.up * 0.5f;
            transform.localScale = Vector3.one * 1.2f;
            canvas.overrideSorting = true;
            canvas.sortingLayerName = "Cards";
            canvas.sortingOrder = 500;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            cardInfoBack.gameObject.SetActive(false);
            transform.position += transform.up * -0.5f;
            transform.localScale = Vector3.one;
            canvas.overrideSorting = false;
            canvas.sortingLayerName = "Cards";
            canvas.sortingOrder = 0;
        }

        #endregion

        #region Pool

        /// <summary>
        /// Pool factory: clones this card's object under deckManager.cardsParent, inactive until
        /// DeckManager.PlayCard activates it.
        /// </summary>
        public IPooleableObject Generate()
        {
            var o = Instantiate(gameObject, GameDirector.instance.deckManager.cardsParent);
            o.SetActive(false);
            return o.GetComponent<Card>();
        }

        public void DestroyObject()
        {
            Destroy(gameObject);
        }

        #endregion
    }
}
