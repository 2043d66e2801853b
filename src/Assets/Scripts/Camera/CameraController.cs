/*
 * Moves an orthographic camera toward a target position and a target orthographic size. In
 * LateUpdate, each is eased with Lerp every frame. Input only changes these targets: touch on
 * Android and iOS, and the mouse plus inputController zoom flags elsewhere. Drag sets the target
 * from where the gesture started, and pinch writes the camera size directly. The target position
 * is clamped to _currentCameraRectLimits, which is cameraVisibleRect shrunk by half the camera's
 * view and is rebuilt whenever the size changes. Init sets Instance and MainCamera before anything
 * else uses them.
 */
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Main camera controller (drag & zoom)
/// Drags and zooms by touch on mobile platforms and by mouse elsewhere.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Init, through Awake or FindInstance.
    /// </summary>
    public static CameraController Instance { get; private set; }

    public BaseInputController inputController;

    /// <summary>
    /// constant move speed
    /// </summary>
    public float movingSpeed;
    /// <summary>
    /// Lerp rate per second multiplied by deltaTime. MoveCameraToPosition(Vector2) and ResetSpeed
    /// fall back to it.
    /// </summary>
    public float defaultLerpValue;
    public float zoomSpeed;
    public float initialOrthographicSize;
    public float minOrthographicSize;
    public float maxOrthographicSize;
    public float defaultOrthographicSize;

    /// <summary>
    /// ortho size min & max on Touch
    /// </summary>
    public float minOrthographicSizeTouch;
    public float maxOrthographicSizeTouch;

    /// <summary>
    /// Camera field of view
    /// </summary>
    public Rect cameraVisibleRect;

    /// <summary>
    /// how far outside on camera can go from borders
    /// </summary>
    public float maxToleranceForCameraMovement;

    /// <summary>
    /// Distance below which IsZooming and IsMovingToTarget turn false and easing stops.
    /// </summary>
    public float epsilon;

    /// <summary>
    /// is dragen right now
    /// </summary>
    private bool _drag;

    /// <summary>
    /// Current position easing rate. Callers can change it through MoveCameraToPosition or
    /// SetTargetTransform.
    /// </summary>
    private float _lerpValue;
    /// <summary>
    /// World XY the camera eases toward. It is clamped by ClampTargetPosition on every change and
    /// every FixedUpdate.
    /// </summary>
    private Vector2 _targetPosition;

    /// <summary>
    /// required for drag (touch & mouse)
    /// </summary>
    private Vector2 _initialTouchPosition;

    /// <summary>
    /// Camera position when the drag began. Drag offsets are measured from here and from
    /// _initialTouchPosition, not added up frame by frame.
    /// </summary>
    private Vector2 _initialCameraPosition;

    /// <summary>
    /// is camera zoomed by touch right now
    /// </summary>
    private bool _zoomingByTouch;

    /// <summary>
    /// Size that LateUpdate eases MainCamera.orthographicSize toward when no pinch is active.
    /// </summary>
    private float _targetOrthograpicSize;

    /// <summary>
    /// required for ZoomByTouch
    /// camera orto size before zooming start
    /// </summary>
    private float _initialOrthograpicSize;

    /// <summary>
    /// required for ZoomByTouch
    /// touch fingers distance before zooming start
    /// </summary>
    private float _initialTouchDistance;

    /// <summary>
    /// Captured once in Init. RecalculateCameraRectLimits uses it to derive the view's half width.
    /// </summary>
    private float _ascpectRatio;

    /// <summary>
    /// Allowed range for _targetPosition: the camera centre's box inside cameraVisibleRect.
    /// </summary>
    private Rect _currentCameraRectLimits;

    /// <summary>
    /// Camera forward at Init. GetPointOnCameraPlane casts along its reverse.
    /// </summary>
    public Vector3 _targetForward;

    /// <summary>
    /// Plane with normal Vector3.forward through the camera's position at Init.
    /// </summary>
    private Plane _cameraPlane;

    /// <summary>
    /// While true and _targetTransform is set, LateUpdate replaces _targetPosition with the
    /// transform's projection every frame.
    /// </summary>
    public bool _followTransform;

    public Transform _targetTransform;

    /// <summary>
    /// Set in Init when the asset bundle variant is GraphicsSD. It scales both maximum sizes by
    /// reduceMaxOrthographicSizeOnSD.
    /// </summary>
    private bool isSD;
    /// <summary>
    /// координаты камеры
    /// </summary>
    /// <returns></returns>
    public Vector2 GetPosition()
    {
        // A zero target is only logged; it is still returned.
        if (_targetPosition == Vector2.zero)
            Debug.LogError("[CameraController.GetPosition] _targetPosition is zero vector!");

        return _targetPosition;
    }

    public Camera MainCamera { get; private set; }

    public bool IsFreezed { get; set; }

    public bool IsMovingToTarget { get; private set; }

    public bool IsZooming { get; private set; }

    /// <summary>
    /// fingerId of the first touch in the last frame, or -1 with no touches. A different finger
    /// restarts the drag so the camera does not jump.
    /// </summary>
    int _lastFingerId = -1;

    #region additional drug camera
    /// <summary>
    /// Extra drag grows with drag distance; see DragCamera. _currentAdditionalDrag ramps from 0 to
    /// 1 at additionalDragAcceleration per second.
    /// </summary>
    public float additionalDragMult = 1f;
    public float additionalDragPower = 1.5f;
    public float additionalDragAcceleration = 1f;
    private float _currentAdditionalDrag;
    #endregion

    #region zoomByTouch
    /// <summary>
    /// Each pixel of change in pinch distance changes the target size by this amount.
    /// </summary>
    public float zoomByTouchSpeed = 0.02f;
    /// <summary>
    /// Mathf.Lerp clamps t to 1, so with 1000 and a 0.016 s frame (t = 16) the pinch size is
    /// applied immediately.
    /// </summary>
    public float zoomByTouchLerpValue = 1000f;
    #endregion

    public float zoomLerpValue = 3;
    /// <summary>
    /// if isSD - then multiply on this for reduce maximum zoom for all scene
    /// </summary>
    public float reduceMaxOrthographicSizeOnSD = 0.8f;

    /// <summary>
    /// Lazily finds and initializes a camera in the scene when Instance is unset. It returns null
    /// after logging if none exists.
    /// </summary>
    public static CameraController FindInstance()
    {
        if (Instance == null)
        {
            var found = GameObject.FindObjectOfType<CameraController>();

            if (found != null)
                found.Init();
            else
                Debug.LogError("[CameraController.FindInstance] Cant find CameraController in scene!");
        }

        return Instance;
    }

    public void MoveCameraToPosition(Vector2 worldPosition)
    {
        MoveCameraToPosition(worldPosition, defaultLerpValue);
    }

    public void MoveCameraToPosition(Vector2 worldPosition, float lerpValue)
    {
        _targetPosition = worldPosition;
        _lerpValue = lerpValue;

        // Clamping now keeps the target inside limits even before the next FixedUpdate.
        ClampTargetPosition();
    }

    /// <summary>
    /// Projects a world point onto the camera plane and stops following a transform. If no
    /// projection exists, it logs and leaves the target unchanged.
    /// </summary>
    public void MoveCameraByTargetPosition(Vector3 targetPosition, float lerpValue)
    {
        Vector2 cameraPosition;
        if (GetPointOnCameraPlane(targetPosition, out cameraPosition))
        {
            ResetTargetTransform();
            MoveCameraToPosition(cameraPosition, lerpValue);
        }
        else
        {
            Debug.LogErrorFormat("Wrong targetPosition x:{0}, y:{1}, z:{2}", targetPosition.x, targetPosition.y, targetPosition.z);
        }
    }

    /// <summary>
    /// Overrides any manual target until ResetTargetTransform. MoveCameraToPosition alone does not
    /// clear following.
    /// </summary>
    public void SetTargetTransform(Transform targetTransform, float lerpValue)
    {
        _lerpValue = lerpValue;
        _followTransform = true;
        _targetTransform = targetTransform;
    }

    public void ZoomCamera(float value)
    {
        _zoomingByTouch = false;
        // value is a zoom factor: size = default / value, eased later. With default 10 and value 2
        // the target is 5 before clamping. A value of 0 gives infinity, which clamps to the
        // maximum.
        _targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);
    }

    public void ZoomCameraImmediately(float value)
    {
        _zoomingByTouch = false;
        _targetOrthograpicSize = ClampCameraOrtographicZoom(defaultOrthographicSize / value);
        // Skips easing and rebuilds the limits at once, since they depend on the size.
        MainCamera.orthographicSize = _targetOrthograpicSize;
        RecalculateCameraRectLimits();
    }

    public void ResetTargetTransform()
    {
        _followTransform = false;
        _targetTransform = null;
    }

    public void ResetSpeed()
    {
        _lerpValue = defaultLerpValue;
    }

    public float GetDistanceToTargetPosition()
    {
        // transform.position converts to Vector2, so z is ignored.
        return Vector2.Distance(this.transform.position, _targetPosition);
    }

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// load camera position and visible area from saves
    /// </summary>
    void Start()
    {
        // Any failure while reading saves is caught and logged generically. The camera then keeps
        // the values from Init.
        try
        {
            UserData userData = StorageController.Instance.SavesData.userData;
            _targetPosition = userData.cameraPosition;
            cameraVisibleRect.width = userData.cameraWidth;
            cameraVisibleRect.height = userData.cameraHeight;
            RecalculateCameraRectLimits();
            Debug.Log("Successful update camera params from saves! size: " + cameraVisibleRect.size + " limit: " + _currentCameraRectLimits.size);
        }
        catch
        {
            Debug.LogError("Error update camera params from saves!");
        }
    }

    public void Init()
    {
        // Repeated calls from Awake and FindInstance do nothing after the first.
        if (Instance == this)
            return;

        Instance = this;

        MainCamera = GetComponent<Camera>();

        _ascpectRatio = (float)Screen.width / Screen.height;

        // The camera's local z is zeroed before the plane and target are taken from its position.
        var temp = transform.localPosition;
        temp.z = 0f;
        transform.localPosition = temp;

        _targetPosition = transform.position;

        // The initial size is clamped with the mouse range and applied without easing.
        _targetOrthograpicSize = ClampCameraOrtographicZoom(initialOrthographicSize);
        MainCamera.orthographicSize = _targetOrthograpicSize;

        _lerpValue = defaultLerpValue;

        _targetForward = transform.rotation * Vector3.forward;
        _cameraPlane = new Plane(Vector3.forward, transform.position);

        if (AssetBundlesLoader.HasInstance)
        {
            isSD = AssetBundlesLoader.Instance.GetAssetBundleVariant() == AssetBundlesLoader.AssetBundlesVariant.GraphicsSD;
        }
    }

    public void SetCamera()
    {  
      if(StorageController.HasInstance)
        {
            UserData userData = StorageController.Instance.SavesData.userData;
            // Restores when the saved position is nonzero or both saved dimensions are nonzero.
            // The current z is kept.
            if (userData.cameraPosition != Vector3.zero || (userData.cameraHeight != 0 && userData.cameraWidth !=0))
            {
                this.transform.position = new Vector3(userData.cameraPosition.x, userData.cameraPosition.y, this.transform.position.z);

                cameraVisibleRect.width = userData.cameraWidth;
                cameraVisibleRect.height = userData.cameraHeight;
                if (cameraVisibleRect.width == 0 || cameraVisibleRect.height == 0)
                    Debug.LogError("[CameraController.SetCamera] CameraController.cameraVisibleRect width or height is zero!");

                RecalculateCameraRectLimits();
            }
            else
                Debug.LogError("[CameraController.SetCamera] Saved camera position is zero vector or cameraHeight(Width) is zero!");
        }
      
    }

    /// <summary>
    /// Re-clamps every physics step because the limits shrink or grow with zoom and following can
    /// push the target outside.
    /// </summary>
    void FixedUpdate()
    {
        if (IsFreezed)
            return;

        ClampTargetPosition();
    }

    void LateUpdate()
    {
        if (!IsFreezed)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (Input.touchCount > 0)
                {
                    // The first touch drags even during a pinch, and a second touch also drives
                    // the pinch.
                    if (Input.touchCount >= 1)
                        ProcessSingleTouch(Input.GetTouch(0));

                    if (Input.touchCount >= 2)
                        ProcessDoubleTouch(Input.GetTouch(0), Input.GetTouch(1));
                }
                else
                {
                    _zoomingByTouch = false;
                    _drag = false;
                }
                _lastFingerId = Input.touchCount < 1 ? -1 : Input.GetTouch(0).fingerId;
            }
            else
            {
                if (Input.GetMouseButton(0))
                    DragCamera(Input.mousePosition);
                else
                    _drag = false;

                // Holds the negation of CheckUIRaycast. Wheel zoom applies only when that check is
                // false, the same condition under which DragCamera starts a drag.
                var overUI = !CheckUIRaycast(Input.mousePosition);
                // ZoomOut subtracts and ZoomIn adds zoomSpeed per frame, not scaled by deltaTime.
                // The result is clamped below.
                if (inputController.ZoomOut)
                {
                    if (overUI)
                        _targetOrthograpicSize -= zoomSpeed;
                }

                if (inputController.ZoomIn)
                {
                    if (overUI)
                        _targetOrthograpicSize += zoomSpeed;
                }
            }
        }
        else
        {
            _zoomingByTouch = false;
            _drag = false;
        }

        // Skipped during a pinch because ChangeOrthographicSizeByMultiTouch sets the size itself.
        if (!_zoomingByTouch)
        {
            var zoomSmooth = Mathf.Abs(_targetOrthograpicSize - MainCamera.orthographicSize);
            IsZooming = zoomSmooth > epsilon;
            if (IsZooming)
            {
                // Clamps with the mouse range, so a size left by a pinch outside that range is
                // pulled back once the pinch ends.
                _targetOrthograpicSize = ClampCameraOrtographicZoom(_targetOrthograpicSize);
                // For example, size 10, target 5, rate 3 and a 0.02 s frame give t = 0.06, so the
                // new size is 9.7.
                MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomLerpValue * Time.deltaTime);
                RecalculateCameraRectLimits();
            }
        }

        if (_followTransform && _targetTransform != null)
        {
            // A zero position is only logged; it is still projected and followed.
            if (_targetTransform.position == Vector3.zero)
                Debug.LogError("[CameraController.LateUpdate] _targetTransform.position is zero vector");

            Vector2 worldPointInCameraPlane;
            if (GetPointOnCameraPlane(_targetTransform.position, out worldPointInCameraPlane))
            {
                _targetPosition = worldPointInCameraPlane;
            }
        }

        var distanceToTarget = GetDistanceToTargetPosition();
        IsMovingToTarget = distanceToTarget > epsilon;
        if (IsMovingToTarget)
        {
            // Exponential approach with z preserved. It stops once within epsilon.
            var newPosition = Vector2.Lerp(this.transform.position, _targetPosition, _lerpValue * Time.deltaTime);
            this.transform.position = new Vector3(newPosition.x, newPosition.y, this.transform.position.z);
        }
    }

    private float ClampCameraOrtographicZoom(float value)
    {
        // For example, a maximum of 20 on SD with 0.8 becomes 16.
        var maxZoom = !isSD ? maxOrthographicSize : maxOrthographicSize * reduceMaxOrthographicSizeOnSD;
        return Mathf.Clamp(value, minOrthographicSize, maxZoom);
    }

    private void ChangeOrthographicSizeByMultiTouch(float orthographicSize)
    {
        // Pinch uses its own minimum and maximum.
        var maxZoom = !isSD ? maxOrthographicSizeTouch : maxOrthographicSizeTouch * reduceMaxOrthographicSizeOnSD;
        _targetOrthograpicSize = orthographicSize;
        _targetOrthograpicSize = Mathf.Clamp(_targetOrthograpicSize, minOrthographicSizeTouch, maxZoom);
        MainCamera.orthographicSize = Mathf.Lerp(MainCamera.orthographicSize, _targetOrthograpicSize, zoomByTouchLerpValue * Time.deltaTime);
        RecalculateCameraRectLimits();
    }

    private void ProcessSingleTouch(Touch touch0)
    {
        // Resetting _drag makes the next DragCamera call record a new anchor instead of jumping
        // from the old one.
        if (_lastFingerId != touch0.fingerId || IsTouchBegan(touch0))
            _drag = false;

        // Ended and Canceled phases do not drag.
        if (IsTouching(touch0))
            DragCamera(touch0.position);
    }

    private void DragCamera(Vector2 point)
    {
        if (!_drag)
        {
            // A drag does not start while CheckUIRaycast is true; the next call tries again. The
            // ramp resets either way.
            if (!CheckUIRaycast(point))
            {
                _initialTouchPosition = point;
                _initialCameraPosition = MainCamera.transform.position;
                _drag = true;
            }
            _currentAdditionalDrag = 0; 
        }
        else
        {
            // Both points go through the same camera, so the delta is the world distance the
            // finger moved. The camera moves the opposite way to keep the grabbed point under it.
            var touchDelta = (Vector2)(MainCamera.ScreenToWorldPoint(point) - MainCamera.ScreenToWorldPoint(_initialTouchPosition));
            var newPosition = _initialCameraPosition;
            newPosition.x -= touchDelta.x;
            newPosition.y -= touchDelta.y;
            if(!_zoomingByTouch)
            {
                _currentAdditionalDrag += Time.deltaTime * additionalDragAcceleration;
                if (_currentAdditionalDrag > 1)
                    _currentAdditionalDrag = 1;
            }
            // Offset = ramp × mult × delta × |delta|^power. With delta (2,0), power 1.5 and ramp 1
            // this gives about (5.66,0). The target then moves about 7.66 instead of 2.
            var zoomOffset = _currentAdditionalDrag * additionalDragMult * (Vector3)touchDelta * Mathf.Pow(touchDelta.magnitude, additionalDragPower);
            if (_zoomingByTouch)
                zoomOffset = Vector3.zero;
            MoveCameraToPosition(newPosition - (Vector2)zoomOffset);
        }
    }

    private void ProcessDoubleTouch(Touch touch0, Touch touch1)
    {
        if (!_zoomingByTouch)
        {
            // The pinch starts when at least one finger's CheckUIRaycast is false.
            if (!CheckUIRaycast(touch0.position) || !CheckUIRaycast(touch1.position))
            {
                var currentTouch0 = touch0.position;
                var currentTouch1 = touch1.position;
                _initialOrthograpicSize = MainCamera.orthographicSize;
                _initialTouchDistance = Vector2.Distance(currentTouch0, currentTouch1);
                _zoomingByTouch = true;
            }
        }
        else
        {
            // The previous distance is rebuilt from deltaPosition. For example, a previous
            // distance of 300 and a current one of 280 add 20 × 0.02 = 0.4 to the target size.
            // Pinching in enlarges the size.
            var prevTouch0 = touch0.position - touch0.deltaPosition;
            var prevTouch1 = touch1.position - touch1.deltaPosition;
            float deltaMagnitudeDiff;
            deltaMagnitudeDiff = (prevTouch0-prevTouch1).magnitude;
            var currentDistance = (touch0.position - touch1.position).magnitude;
            var touchDiffMag = deltaMagnitudeDiff - currentDistance;
            var targetOrthograpicSize = _targetOrthograpicSize + touchDiffMag * zoomByTouchSpeed;

            ChangeOrthographicSizeByMultiTouch(targetOrthograpicSize);
        }
    }

    float timet;
    private void ClampTargetPosition()
    {
        if (_drag)
        {
            // Zero-size limits are reported at most once every 5 seconds through timet.
            if (_currentCameraRectLimits.size == Vector2.zero && Time.time - timet>5)
            {
                timet = Time.time;
                Debug.LogError("_currentCameraRectLimits size zero");
            }
                
            // While dragging, the target may pass the limits by maxToleranceForCameraMovement.
            // After release it is clamped strictly and eases back.
            _targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentCameraRectLimits.xMin - maxToleranceForCameraMovement, _currentCameraRectLimits.xMax + maxToleranceForCameraMovement);
            _targetPosition.y = Mathf.Clamp(_targetPosition.y, _currentCameraRectLimits.yMin - maxToleranceForCameraMovement, _currentCameraRectLimits.yMax + maxToleranceForCameraMovement);
        }
        else
        {
            _targetPosition.x = Mathf.Clamp(_targetPosition.x, _currentCameraRectLimits.xMin, _currentCameraRectLimits.xMax);
            _targetPosition.y = Mathf.Clamp(_targetPosition.y, _currentCameraRectLimits.yMin, _currentCameraRectLimits.yMax);
        }
    }

    private void RecalculateCameraRectLimits()
    {
        if (MainCamera != null)
        {
            // Half the view: height is the orthographic size and width is that times the aspect
            // ratio. For example, a visible rect (0,0,100,60), size 10 and aspect 1.6 give limits
            // x 16–84 and y 10–50.
            var halfCameraSize = new Vector2(MainCamera.orthographicSize * _ascpectRatio, MainCamera.orthographicSize);
            _currentCameraRectLimits = new Rect(cameraVisibleRect.position + halfCameraSize, cameraVisibleRect.size - halfCameraSize * 2);
        }
        else
            Debug.LogError("[CameraController.RecalculateCameraRectLimits] MainCamera is Null!");
    }

    private float GetScaleFactor(float currentDistance)
    {
        if (_initialTouchDistance == 0 || currentDistance == 0)
            return 1f;

        return _initialTouchDistance / currentDistance;
    }

    private bool IsTouchBegan(Touch touch)
    {
        return touch.phase == TouchPhase.Began;
    }

    private bool IsTouching(Touch touch)
    {
        return touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
    }

    /// <summary>
    /// Project world point onto the camera plane
    /// </summary>
    /// <param name="targetPosition"></param>
    /// <param name="cameraPosition"></param>
    /// <returns></returns>
    private bool GetPointOnCameraPlane(Vector3 targetPosition, out Vector2 cameraPosition)
    {
        float rayDistance;
        // The ray goes backwards along the camera's forward. Plane.Raycast returns false when the
        // ray is parallel to the plane or points away from it.
        Ray ray = new Ray(targetPosition, -_targetForward);

        if (_cameraPlane.Raycast(ray, out rayDistance))
        {
            var worldPoint = ray.GetPoint(rayDistance);
            // Only x and y are kept.
            cameraPosition = worldPoint;

            return true;
        }
        else
        {
            cameraPosition = Vector2.zero;
            return false;
        }
    }

    private bool CheckUIRaycast(Vector2 screenPoint)
    {
        return UIMainController.Instance.CheckUIRaycast(screenPoint);
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the visible rect and the current limits as translucent red boxes in the editor.
        Gizmos.color = new Color(1, 0, 0, 0.25f);
        Gizmos.DrawCube(cameraVisibleRect.center, cameraVisibleRect.size);

        Gizmos.DrawCube(_currentCameraRectLimits.center, _currentCameraRectLimits.size);
    }
}
