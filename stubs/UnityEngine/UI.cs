// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): images,
// texts, buttons and their click events, as far as this scene's scripts call them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public enum UnityEventCallState { Off, RuntimeOnly }

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>(), persistent = new List<UnityAction>();
        readonly List<UnityEventCallState> states = new List<UnityEventCallState>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public int GetPersistentEventCount() => persistent.Count;
        public void SetPersistentListenerState(int index, UnityEventCallState state) => states[index] = state;

        // A listener that the scene sets (the inspector's), added by the host.
        public void AddPersistentListener(UnityAction call)
        {
            persistent.Add(call);
            states.Add(UnityEventCallState.RuntimeOnly);
        }

        public void Invoke()
        {
            foreach (var call in persistent.Where((_, i) => states[i] != UnityEventCallState.Off).Concat(listeners).ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class Text : Component
    {
        public string text;
    }

    public struct SpriteState
    {
        public Sprite pressedSprite;
    }

    public class Button : Component, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();
        public SpriteState spriteState;
        public Image image => GetComponent<Image>();
        /// <summary>
        /// This stub always invokes onClick, while Unity's Button first requires a left-button
        /// click on an active, interactable button.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
    }
}
