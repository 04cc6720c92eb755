// Stands in for the Unity engine: the UI components and event interfaces that the scripts in src/ use.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class CanvasScaler : Component
    {
        public float matchWidthOrHeight;
    }

    public class GridLayoutGroup : Component
    {
        public Vector2 cellSize;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Has no EventSystem constructor argument, unlike Unity.
    /// </summary>
    public class PointerEventData
    {
        /// <summary>
        /// Lacks Unity's Middle button.
        /// </summary>
        public enum InputButton { Left, Right }

        public Vector2 position;
        public InputButton button;
        public GameObject pointerDrag;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
