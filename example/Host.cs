/*
 * Runs the card game as a text session: Build wires up the menu canvas, table, hand, deck, board
 * and camera by hand, Frame steps Engine by one fixed tick and tracks the dialog text, and Do
 * turns a typed command into a move followed by Settle. Play, drop, hover and pick call the cards'
 * and spaces' pointer handlers directly with empty PointerEventData. Dialog collected by Frame
 * builds up in _said until State prints and clears it, so each reply carries the dialog said since
 * the previous reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DefaultNamespace.Game;
using GGJ21.Game;
using GGJ21.Game.UI;
using UITools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace GGJ21.Example
{
    /// <summary>
    /// The host's part, which a Unity scene and the engine would do: builds the game's objects,
    /// runs the engine stand-in's frames with a fixed time step, and passes the player's moves to
    /// the cards.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Each Frame advances the engine clock by exactly this step, so Wait(2) runs 60 frames and
        /// Settle's 60 s limit is 1800 frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        public MenuDirector menu;
        public GameDirector director;
        public Collider gameArea;

        /// <summary>
        /// Dialog sentences noted by Frame since State last ran; State prints them and then clears
        /// the list.
        /// </summary>
        private readonly List<string> _said = new List<string>();
        /// <summary>
        /// Dialog text as of the previous Frame; it starts empty, so the first text that appears
        /// opens a new sentence.
        /// </summary>
        private string _dialogSeen = "";

        /// <summary>
        /// A new scene; GameInfoManager and MenuDirector come before GameDirector, whose Awake
        /// needs them.
        /// </summary>
        public static Host Build(int? seed = null)
        {
            // Destroys every object of an earlier Build and sets the clock back to 0 before
            // anything new is made.
            Engine.Reset();
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);

            var host = new Host();
            new GameObject("GameInfoManager").AddComponent<GameInfoManager>();
            host.menu = BuildMenu();
            host.director = BuildGame();
            var area = new GameObject("GameArea") {tag = "GameArea"};
            host.gameArea = area.AddComponent<Collider>();
            return host;
        }

        private static MenuDirector BuildMenu()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var menu = Add<MenuDirector>("MenuDirector", canvas);

            menu.panelMenu = Panel<PanelMenu>("PanelMenu", canvas);
            menu.panelMenu.typeClose = PanelTransitions.TypeTransitions.Fade;
            menu.panelGame = Panel<PanelGame>("PanelGame", canvas);
            menu.panelGame.typeOpen = PanelTransitions.TypeTransitions.Fade;
            // Inactive, so the engine's Awake pass skips PanelGame's scripts until something
            // activates it.
            menu.panelGame.gameObject.SetActive(false);

            menu.panelFade = Add<PanelFade>("PanelFade", canvas, true);
            menu.panelFade.backImage = Add<Image>("Back", menu.panelFade.transform, true);
            // Black with alpha 0, so the fade overlay starts invisible.
            menu.panelFade.backImage.color = new Color(0, 0, 0, 0);

            // The tableText and characterText set below are the two Texts whose joined contents
            // Frame watches for dialog.
            var dialog = menu.panelDialog = Panel<PanelDialog>("PanelDialog", canvas);
            dialog.tableDialog = Add<CanvasGroup>("TableDialog", dialog.transform, true);
            dialog.tableDialogBack = dialog.tableDialog.gameObject.AddComponent<Image>();
            dialog.tableText = Add<FlexibleUIText>("Text", dialog.tableDialog.transform, true).GetComponent<Text>();
            dialog.characterDialog = Add<CanvasGroup>("CharacterDialog", dialog.transform, true);
            dialog.characterDialogBack = dialog.characterDialog.gameObject.AddComponent<Image>();
            dialog.characterText = Add<FlexibleUIText>("Text", dialog.characterDialog.transform, true).GetComponent<Text>();
            return menu;
        }

        private static GameDirector BuildGame()
        {
            var table = new GameObject("Table").transform;
            var director = Add<GameDirector>("GameDirector", table);

            var handRoot = Add<Hand>("Hand", table, true);
            handRoot.transform.localPosition = new Vector3(0, -300, 0);
            // Six cards fit one row: 6 cells of 180 plus 5 gaps of 10 is 1130, within the layout's
            // width of 1200.
            handRoot.maxCards = 6;
            var layout = Add<AutoFlowLayout>("HandLayout", handRoot.transform, true);
            ((RectTransform) layout.transform).sizeDelta = new Vector2(1200, 300);
            layout.cellSize = new Vector2(180, 260);
            layout.spacing = new Vector2(10, 10);
            layout.childAlignment = TextAnchor.MiddleCenter;
            // AutoFlowLayout is a LayoutGroup, so the engine's layout pass arranges the hand's
            // children every frame, including the slots Hand.CreatePlaceHolder adds.
            handRoot.layGroup = layout;
            director.hand = handRoot;

            var camera = Add<Camera>("Main Camera", null);
            // Camera.main finds the camera by this tag on an active object.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 200, -1000);
            camera.transform.rotation = Quaternion.Euler(10, 0, 0);
            director.cameraManager = Add<CameraManager>("CameraManager", table);
            director.cameraManager.mainCamera = camera;

            var deck = director.deckManager = Add<DeckManager>("DeckManager", table);
            deck.drawPos = new GameObject("DrawPos").transform;
            deck.drawPos.SetParent(table);
            deck.drawPos.position = new Vector3(700, 100, 0);
            deck.cardsParent = new GameObject("Cards").transform;
            deck.cardsParent.SetParent(table);
            deck.cardPoolSize = 20;
            deck.cardPrefab = BuildCardPrefab(table);

            director.enemyManager = Add<EnemyManager>("Death", table);
            // State reads SeeTable and State from this Animator; until they are set they read as
            // false and 0.
            director.enemyManager.animator = director.enemyManager.gameObject.AddComponent<Animator>();

            var board = director.boardManager = Add<BoardManager>("Board", table);
            board.boardCardList = new List<BoardCardSpace>();
            // Five spaces listed in order, so pick 1 to 5 and State's table numbers match them; x
            // runs -400, -200, 0, 200, 400 at y 100.
            for (var i = 0; i < 5; i++)
            {
                var space = Add<BoardCardSpace>("Space" + (i + 1), board.transform);
                space.transform.localPosition = new Vector3(-400 + 200 * i, 100, 0);
                space.cardSpacePos = new GameObject("CardPos").transform;
                space.cardSpacePos.SetParent(space.transform, false);
                board.boardCardList.Add(space);
            }

            return director;
        }

        /// <summary>
        /// An inactive card whose children hold the Images and the info Text that Card names.
        /// </summary>
        private static Card BuildCardPrefab(Transform parent)
        {
            var card = Add<Card>("Card", parent, true);
            // Inactive, so the engine runs none of its scripts' Awake, Start or Update while it
            // serves as the prefab.
            card.gameObject.SetActive(false);
            ((RectTransform) card.transform).sizeDelta = new Vector2(180, 260);
            card.canvas = card.gameObject.AddComponent<Canvas>();
            card.canvasGroup = card.gameObject.AddComponent<CanvasGroup>();
            card.layout = card.gameObject.AddComponent<LayoutElement>();
            card.layout.minWidth = card.layout.preferredWidth = 180;
            // Same 180 by 260 as the hand's cells; Hand.CreatePlaceHolder copies these sizes for a
            // card's slot.
            card.layout.minHeight = card.layout.preferredHeight = 260;
            card.cardFrontSkin = Add<Image>("Front", card.transform, true);
            card.cardBackSkin = Add<Image>("Back", card.transform, true);
            card.cardInfoBack = Add<Image>("Info", card.transform, true);
            card.cardInfoText = Add<Text>("Description", card.cardInfoBack.transform, true);
            return card;
        }

        private static T Add<T>(string name, Transform parent, bool rect = false) where T : Component
        {
            var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            // worldPositionStays false keeps a zero local position under the parent; a null parent
            // leaves the object at the root.
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        private static T Panel<T>(string name, Transform parent) where T : PanelTransitions
        {
            var panel = Add<T>(name, parent, true);
            // The Canvas and CanvasGroup are looked up, not added, so adding T must bring them
            // along, for instance through RequireComponent.
            panel.canvasPanel = panel.GetComponent<Canvas>();
            panel.panel = panel.GetComponent<CanvasGroup>();
            panel.FadeTime = 0.5f;
            return panel;
        }

        public void Frame()
        {
            Engine.Step(FrameTime);
            // Notes each sentence the dialog types, so that the state shows what was said.
            var text = menu.panelDialog.characterText.text + menu.panelDialog.tableText.text;
            if (text == _dialogSeen) return;
            // A text that extends the last one is the same sentence still being typed: "Hel" then
            // "Hello" leaves one entry "Hello". A text that does not start with the last, like
            // "Bye", becomes a new entry, and an empty text is only recorded as seen.
            if (_dialogSeen.Length > 0 && text.StartsWith(_dialogSeen) && _said.Count > 0)
                _said[_said.Count - 1] = text;
            else if (text.Length > 0)
                _said.Add(text);
            _dialogSeen = text;
        }

        public void Wait(float seconds)
        {
            // The frame count is rounded: 0.5 s gives 15 frames, 0.01 s gives none.
            for (var i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        /// <summary>
        /// At least 2 s, then until the player may act again, at most 60 s more: the turn is the
        /// player's and every hand card has landed, since the pointer reaches only cards that block
        /// raycasts.
        /// </summary>
        public void Settle()
        {
            Wait(2);
            // Up to 1800 extra frames; with an empty hand All is true, so only CanPlayCard is
            // waited for.
            for (var i = 0; i < 60 / FrameTime && !(director.CanPlayCard && director.hand.CardsInHand.All(c => c.canvasGroup.blocksRaycasts)); i++)
                Frame();
        }

        /// <summary>
        /// Hand cards are numbered from 1; any number outside the hand gives null, which Do reports
        /// as no hand card.
        /// </summary>
        public Card HandCard(int n) => n >= 1 && n <= director.hand.CardsInHand.Count ? director.hand.CardsInHand[n - 1] : null;

        /// <summary>
        /// Runs one typed command and gives back what to print.
        /// </summary>
        public string Do(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Every command is exactly a verb and a number, such as "play 2" or "wait 1.5".
            if (words.Length != 2) return "unknown command: " + line.Trim();
            string answer = null;
            // wait reads its number with the invariant culture, so a dot is the decimal mark; the
            // other verbs need a whole number.
            if (words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                Wait(seconds);
            else if (!int.TryParse(words[1], out var n) || !new[] {"play", "drop", "hover", "pick"}.Contains(words[0]))
                return "unknown command: " + line.Trim();
            else if (words[0] == "pick")
            {
                // Checked before any click, so an out-of-range number changes nothing and skips
                // Settle.
                if (n < 1 || n > director.boardManager.boardCardList.Count) return "no board space " + n;
                director.boardManager.boardCardList[n - 1].OnPointerClick(new PointerEventData());
            }
            else if (HandCard(n) == null)
                return "no hand card " + n;
            else if (words[0] == "hover")
                answer = Hover(HandCard(n));
            else
                Drag(HandCard(n), words[0] == "play");

            // Each accepted command, wait included, ends with Settle, so "wait 1" runs 30 frames
            // and then at least 60 more.
            Settle();
            return (answer == null ? "" : answer + "\n") + State();
        }

        /// <summary>
        /// A drag onto the table: the engine's physics tells the card it entered the GameArea.
        /// </summary>
        public void Drag(Card card, bool ontoTable)
        {
            card.OnBeginDrag(new PointerEventData());
            // A frame between steps lets the card's scripts and tweens run while it is being
            // dragged.
            Frame();
            // Only play sends the trigger; drop ends the drag without the card having touched the
            // table area.
            if (ontoTable) card.SendMessage("OnTriggerEnter", gameArea);
            Frame();
            card.OnEndDrag(new PointerEventData());
        }

        public string Hover(Card card)
        {
            // y is taken before entering so the lift can be reported as a difference.
            var y = card.transform.position.y;
            card.OnPointerEnter(new PointerEventData());
            // Read with no Frame since OnPointerEnter, so only changes made directly in that call
            // show here; tweens move values only during frames.
            var shown = $"{card.CardInfo.cardName}: \"{card.cardInfoText.text}\" (info panel {(card.cardInfoBack.gameObject.activeSelf ? "shown" : "hidden")}, " +
                        $"lifted {card.transform.position.y - y:0.0}, scale {card.transform.localScale.x:0.0})";
            card.OnPointerExit(new PointerEventData());
            return shown + $"; pointer left: info panel {(card.cardInfoBack.gameObject.activeSelf ? "shown" : "hidden")}, scale {card.transform.localScale.x:0.0}";
        }

        public string State()
        {
            var lines = _said.Select(s => $"dialog: \"{s}\"").ToList();
            // Clearing here means each dialog sentence is printed by one State call only.
            _said.Clear();
            var animator = director.enemyManager.animator;
            lines.Add($"turn: {(director.PlayerTurn ? "player" : "Death")}, state: {director.GameState}, deck: {director.deckManager.RemainingCards} cards, " +
                      $"Death: SeeTable={animator.GetBool("SeeTable")} State={animator.GetInteger("State")}");
            // Empty spaces print as -, and the numbers are the ones pick takes.
            lines.Add("table: " + string.Join("  ", director.boardManager.boardCardList.Select((s, i) => $"[{i + 1}] {(s.IsEmpty ? "-" : s.CardInSpace.CardInfo.cardName)}")));
            lines.Add("hand:  " + string.Join("  ", director.hand.CardsInHand.Select((c, i) => $"[{i + 1}] {c.CardInfo.cardName}")));
            return string.Join("\n", lines);
        }
    }
}
