// Stand-in for Unity's UI, events, input and TextMeshPro types (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.InputSystem, TMPro), with the members this project's files
// call. Nothing is drawn; the components keep their state.
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// No onClick event here, unlike Unity's Button; only the interactable flag is kept.
    /// </summary>
    public class Button : Component
    {
        public bool interactable { get; set; } = true;
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }

    public class ScrollRect : Component
    {
        public float verticalNormalizedPosition { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.InputSystem
{
    [Serializable]
    public class InputActionMap
    {
        public bool enabled { get; private set; }

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text { get; set; } = string.Empty;
        public float fontSize { get; set; } = 36;
    }
}
