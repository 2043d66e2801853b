/*
 * Plays the emitter's UI sound on a pointer click. It stays silent when a Selectable on the same
 * object is not interactable; objects without one always play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AudioTrigger : AudioEmitter, IPointerClickHandler
{
    private Selectable _selectable;

    protected override void Awake()
    {
        base.Awake();
        _selectable = GetComponent<Selectable>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_selectable != null && !_selectable.interactable)
        {
            return;
        }

        PlayUISound();
    }
    
}
