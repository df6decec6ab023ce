// Stand-in of Unity's UI, event system and TextMesh Pro, not those packages: the values the game's
// scripts read and set. Nothing is drawn; the host presses the buttons.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        /// <summary>
        /// The pointers that the host has on a UI object.
        /// </summary>
        public readonly HashSet<int> pointersOverUI = new HashSet<int>();

        public bool IsPointerOverGameObject(int pointerId)
        {
            return pointersOverUI.Contains(pointerId);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
