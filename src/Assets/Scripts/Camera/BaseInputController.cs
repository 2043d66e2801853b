/*
 * Reports zoom key presses for one frame each; a key left at None never fires, and subclasses may
 * override either property.
 */
using UnityEngine;

public class BaseInputController : MonoBehaviour
{
    public KeyCode zoomInKey;
    public KeyCode zoomOutKey;

    public virtual bool ZoomIn
    {
        get { return zoomInKey != KeyCode.None && Input.GetKeyDown(zoomInKey); }
    }

    public virtual bool ZoomOut
    {
        get { return zoomOutKey != KeyCode.None && Input.GetKeyDown(zoomOutKey); }
    }
}
