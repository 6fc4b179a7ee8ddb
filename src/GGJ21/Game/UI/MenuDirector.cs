/*
 * Scene object that exposes the UI panels. Awake keeps the first instance in the static field,
 * sets up and hides the menu panel, and shows the game panel.
 */
using UnityEngine;

namespace GGJ21.Game.UI
{
    public class MenuDirector : MonoBehaviour
    {
        public PanelMenu panelMenu;
        public PanelGame panelGame;
        public PanelFade panelFade;
        public PanelDialog panelDialog;

        public static MenuDirector instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }

            panelMenu.Setup();
            panelMenu.Hide();
            panelGame.Show();
        }
    }
}
