/*
 * Update turns the raw state of mouse button 0 into press callbacks. Subclasses override OnClick,
 * OnPress and OnBreakPress, and must call the base Awake and Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// A scene object pressed through its collider: a short press is a click, a held press reports its duration
// each frame and, when released, breaks.
public class InteractableObject3D : MonoBehaviour
{
    public float clickDuration = 0.25f;

    private Collider _collider;
    private bool _pressed;
    private float _pressStart;
    private PointerEventData _eventData;

    protected virtual void Awake()
    {
        _collider = GetComponent<Collider>();
    }

    public virtual void OnClick(PointerEventData eventData)
    {
    }

    public virtual void OnPress(PointerEventData eventData, float pressDuration)
    {
    }

    public virtual void OnBreakPress(PointerEventData eventData, float pressDuration)
    {
    }

    protected virtual void Update()
    {
        // A press starts only if the main camera's ray hits this object's own collider first, but
        // it ends on release anywhere.
        if (Input.GetMouseButtonDown(0) && IsHit())
        {
            _pressed = true;
            _pressStart = Time.time;
            _eventData = new PointerEventData(EventSystem.current);
        }
        if (!_pressed)
        {
            return;
        }
        var duration = Time.time - _pressStart;
        // In the frame the press starts the button is also held, so OnPress already fires with a
        // duration of 0.
        if (Input.GetMouseButton(0))
        {
            OnPress(_eventData, duration);
            return;
        }
        _pressed = false;
        // Released after 0.2 s it is a click; released after 0.6 s it breaks the press instead.
        if (duration <= clickDuration)
        {
            OnClick(_eventData);
        }
        else
        {
            OnBreakPress(_eventData, duration);
        }
    }

    private bool IsHit()
    {
        RaycastHit hit;
        var camera = Camera.main;
        return _collider != null && camera != null
            && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider == _collider;
    }
}
