/*
 * Keeps a UI element over a point on the map. SetTarget stores a transform and offset. Every
 * LateUpdate projects the target position through the main camera to screen pixels. It rescales
 * those pixels into the parent rect's size and writes them as the anchored position.
 */
using UnityEngine;

public class UIMapAttachedElement : MonoBehaviour
{
    public RectTransform parentRectTransform;
    public RectTransform bordersRectTransform;
    public RectTransform elementRectTransform;

    private bool _useBordersRect;
    private Transform _targetTransform;
    private Vector3 _offset;

    void Awake()
    {
        _useBordersRect = bordersRectTransform != null;
    }

    public void SetTarget(Transform targetTransform, Vector3 offset = default(Vector3))
    {
        _targetTransform = targetTransform;
        _offset = offset;
    }

    protected Vector3 GetMapPosition()
    {
        // With no target, the offset itself is used as the world position.
        return _targetTransform == null ? _offset : _targetTransform.position + _offset;
    }

    protected virtual void UpdateState()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        if (CameraController.Instance == null)
            return;

        var rT = transform as RectTransform;
        var camPos = CameraController.Instance.MainCamera.WorldToScreenPoint(GetMapPosition());
        var rect = parentRectTransform.rect;
        // Scales screen pixels to parent-rect units: on a 1920-wide screen with a 960-wide parent,
        // screen x 960 becomes anchored x 480.
        rT.anchoredPosition = new Vector2(
            rect.width * camPos.x / Screen.width,
            rect.height * camPos.y / Screen.height
        );
    }

    public virtual void LateUpdate()
    {
        UpdateState();
    }
}
