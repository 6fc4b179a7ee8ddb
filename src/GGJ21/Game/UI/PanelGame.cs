/*
 * Game UI panel using only behaviour inherited from PanelTransitions.
 */
using UnityEngine;

namespace GGJ21.Game.UI
{
    public class PanelGame : PanelTransitions
    {
    }
}
