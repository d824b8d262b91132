/*
 * Stores a generated menu button's target id and back-navigation id.
 */
using UnityEngine;

namespace Minerel.Scene
{
    public class HelpMenuButton : MonoBehaviour
    {
        public int buttonMenuId;

        public int backMenuId;
    }
}
