/*
 * Menu panel; MenuDirector calls its empty Setup during Awake.
 */
using UnityEngine;

namespace GGJ21.Game.UI
{
    public class PanelMenu : PanelTransitions
    {
        public void Setup()
        {
        }
    }
}
