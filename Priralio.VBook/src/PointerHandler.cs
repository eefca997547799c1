/*
 * Forwards UI pointer enter and exit events to events assigned in the inspector, so hover
 * behaviour is wired in the editor; the event data is not passed on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Priralio.VBook
{
    public class PointerHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private UnityEvent _onPointerEnter = null;
        [SerializeField] private UnityEvent _onPointerExit = null;
        public void OnPointerEnter(PointerEventData eventData) { _onPointerEnter.Invoke(); }
        public void OnPointerExit(PointerEventData eventData) { _onPointerExit.Invoke(); }
    }
}
