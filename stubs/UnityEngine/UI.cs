// Stand-in for the Unity engine's UI components (UnityEngine.UI): plain state, nothing drawn.
using System;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        float fill = 1;
        public Sprite sprite;

        /// <summary>Kept within 0..1, as the engine does.</summary>
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
