/*
 * Runs the scripted tutorial overlays on a match-3 field; level subclasses override StartTutor and
 * TutorRoutine and chain the protected step coroutines below. Each step loads a FUEStepFieldState
 * asset through SetFUEData, then reads the shared fields data, availSlots, centerSlot and
 * nearSlot, so SetFUEData must come before SetCenterSlot, SetNearSlot and GetScale. A step
 * highlights a point with an animated mask, places hand or arrow images, and slides in a popup. It
 * then waits in CheckCloseFUE until the player makes a move or CloseFue is called, and
 * SetSceneDefault removes the overlay. Popup, mask and spawned prefabs are tracked so OnDestroy
 * can tear them down if the controller dies mid-step.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts.Core;
using RanchoBlastAnalytics;

namespace Match3Engine
{
    /// FUEController is used for Match3 leverls
    public class FUEController : MonoBehaviour
    {
        /// <summary>
        /// Wraps a field Slot and caches its screen position, world position and Collider2D, so
        /// values stay readable after the slot is gone.
        /// </summary>
        public class SceneSlot
        {
            Slot slot;
            Vector3 slotWorldPosition;
            Vector3 slotPosition;
            Collider2D collider;

            public SceneSlot(Slot _slot)
            {
                slot = _slot;
            }

            public SceneSlot()
            {
            }

            public Slot Slot
            {
                get {
                    return slot;
                }
                set {
                    slot = value;
                }
            }

            public Vector3 SlotWorldPosition {
                get {
                    // While the slot exists the screen point is recomputed on every read; once it
                    // is null or destroyed, the last computed value is returned, which is
                    // Vector3.zero if it was never read.
                    if (slot)
                        slotWorldPosition = FieldCamera.WorldToScreenPoint(slot.transform.position);

                    return slotWorldPosition;
                }
            }

            public Vector3 SlotPosition {
                get {
                    if (slot)
                        slotPosition = slot.transform.position;

                    return slotPosition;
                }
            }

            public Collider2D Collider {
                get {
                    // The collider is looked up lazily once and then reused; a lookup that finds
                    // nothing is retried on the next read.
                    if (!collider && slot)
                        collider = slot.GetComponent<Collider2D>();

                    return collider;
                }
            }
        }

        /// <summary>
        /// Resources path prefix; for example, LoadFUEStepData("FUE_Level14") loads
        /// "UI/Match3/FUE/FUE_Level14".
        /// </summary>
        private const string DATA_FOLDER = "UI/Match3/FUE/";

        /// Больше 90 размер плиток, при 90 размер целевой
        private const float SLOT_IMG_REF_SIZE = 90.0f;
    
        public int levelNum;
    
        [NonSerialized]
        public static FUEController fueInProgress;
        
        /// <summary>
        /// Raised by EndAndSaveTutor after the save, with the finishing controller as argument.
        /// </summary>
        public static event Action<FUEController> OnCompleteTutor;
        
        /// <summary>
        /// The most recent popup and mask, used by OnDestroy and by the parameterless
        /// SetSceneDefault.
        /// </summary>
        UIBaseWindow _currPopup;
        public UIImageMaskController _currMask;
        /// <summary>
        /// Every object spawned by FindPrefabAndInstantiate; created on first use and destroyed in
        /// OnDestroy.
        /// </summary>
        List<GameObject> _createdObjects;

        public bool IsEnded
        {
            get;
            private set;
        }

        public bool IsFueBlockingBeehive
        {
            get; protected set;
        }

        /// <summary>
        /// True from the start of any step coroutine until SetSceneDefault; CloseFue does nothing
        /// while it is false.
        /// </summary>
        protected bool isFueDisplayed;
        public bool IsFueDisplayed {
            get { return isFueDisplayed; }
        }

        protected FUEStepFieldState data;
        protected List<SceneSlot> availSlots;
        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;
    
        protected List<GameObject> Images;
        protected UIMatch3FUEWindow popup;
        protected UIImageMaskController mask;

        /// <summary>
        /// Cleared by CloseFue to end CheckCloseFUE's wait early; CheckCloseFUE sets it back to
        /// true so the next step can wait again.
        /// </summary>
        bool canShowFue = true;

        #region UNITY
        /// <summary>
        /// Each teardown is null-checked because a controller can be destroyed before it has shown
        /// a popup, mask or image.
        /// </summary>
        private void OnDestroy()
        {
            if (_currPopup != null)
                _currPopup.CloseWindow();

            if (_currMask != null)
                Destroy(_currMask.gameObject);

            if(_createdObjects != null)
            {
                foreach(GameObject go in _createdObjects)
                {
                    if (go != null)
                        Destroy(go);
                }
            }
        }

        private void Start() {
            // Images exists only after Start, so SetBlastImage and SetSceneDefault need Start to
            // have run before a step coroutine begins.
            Images = new List<GameObject>();
        }

        public virtual void StartTutor()
        {
        }

        #endregion
        protected FUEStepFieldState LoadFUEStepData(string name)
        {
            return Resources.Load<FUEStepFieldState>(DATA_FOLDER + name);
        }

        /// <summary>
        /// Converts an on-screen slot size into an image scale against the 90-pixel reference: a
        /// pitch of 135 gives 1.5, and 90 gives 1.
        /// </summary>
        protected float CalcScaleForSlot(float slotSize)
        {
            return slotSize / SLOT_IMG_REF_SIZE;
        }

        /// <summary>
        /// Instantiates the first prefab whose name matches exactly, keeping its local transform
        /// under parent; returns null when none matches.
        /// </summary>
        protected virtual GameObject FindPrefabAndInstantiate(string name, GameObject[] prefabs, Transform parent)
        {
            if(_createdObjects == null)
            {
                _createdObjects = new List<GameObject>();
            }
            
            foreach (var prefab in prefabs) {
                if (prefab.name == name) {
                    GameObject obj = Instantiate(prefab, parent, false);
                    _createdObjects.Add(obj);
                    return obj;
                }
            }
            return null;
        }

        protected virtual UIImageMaskController CreateMask(GameObject prefab, Vector2 pos, float fromOpacity, float toOpacity, float fromScale, float toScale, float duration = 1f)
        {
            // The new mask is also stored in _currMask, so the parameterless SetSceneDefault and
            // OnDestroy can find it.
            var mask = _currMask = Instantiate(prefab).GetComponent<UIImageMaskController>();
            
            // set parent, position and initial parameters for mask
            mask.transform.SetParent(UIMainController.Instance.windowsRoot, false);
            mask.position = pos;
            mask.scale = Vector2.one * fromScale;
            mask.opacity = fromOpacity;
            // Applying once before any tween makes the mask appear at its starting state on the
            // first frame.
            mask.ApplyParams();
            
            // do animation for opacity and scale
            if (fromOpacity != toOpacity) {
                DOTween.To(() => mask.opacity, x => {
                    mask.opacity = x;
                    mask.ApplyParams();
                }, toOpacity, duration);
            }

            if (fromScale != toScale) {
                DOTween.To(() => mask.scale.x, x => {
                    // Only x is tweened and copied into y, which keeps the mask scale uniform.
                    mask.scale.x = mask.scale.y = x;
                    mask.ApplyParams();
                }, toScale, duration);
            }
            
            return mask;
        }

        #region FUE_EFFECTS

        /// <summary>
        /// Fades the mask to zero over delay seconds and destroys it 0.01 s later, so the last fade
        /// update runs before the object is gone.
        /// </summary>
        protected virtual void HideMask(UIImageMaskController mask, float delay)
        {
            if (mask)
            DOTween.To(() => mask.opacity, x => {
                mask.opacity = x;
                mask.ApplyParams();
            }, 0f, delay);

            if (mask)
            {
                Destroy(mask.gameObject, delay + 0.01f);

                _currMask = null;
            }
        }

        /// <summary>
        /// Reuses an open window with the prefab's nameId, or loads one from the prefab.
        /// </summary>
        protected virtual UIMatch3FUEWindow ShowPopup(GameObject prefab, Vector2 showPos, Vector2 hidePos)
        {
            var popup = UIMainController.Instance.GetWindow<UIMatch3FUEWindow>(prefab.GetComponent<UIBaseWindow>().nameId);

            if (!popup)
                popup = UIMainController.Instance.LoadWindowByPrefab(prefab.GetComponent<UIBaseWindow>(), true) as UIMatch3FUEWindow;

            _currPopup = popup;
            // Cancels a close still pending from an earlier HidePopup; otherwise a reused popup
            // could close right after reopening.
            popup.CancelInvoke("CloseWindow");
            popup.OpenWindow();

            // Last sibling draws the popup above the other windows under the same parent.
            popup.GetComponent<RectTransform>().SetAsLastSibling();

            var movePos = popup.GetComponent<UITweenMoveAnimation>();
            // A running tween is killed first so an earlier hide animation cannot overwrite the
            // positions set below.
            if (movePos.IsAnimationPlaying())
                movePos.DOKill();
            movePos.TargetElement.anchoredPosition = hidePos;
            movePos.fromPosition = showPos;
            movePos.toPosition = hidePos;
            movePos.isElementShown = false;
            movePos.ShowElement(UIAnimationMode.Default);

            return popup;
        }

        /// <summary>
        /// Starts the slide-out at once, but closes the window only after delay seconds, by name
        /// through Invoke, so ShowPopup can cancel it.
        /// </summary>
        protected virtual void HidePopup(UIBaseWindow popup, float delay)
        {
            popup.GetComponent<UITweenMoveAnimation>().HideElement(UIAnimationMode.Default);

            popup.Invoke("CloseWindow", delay);
        }

        #endregion

        #region SET FUE PARAMS

        /// <summary>
        /// Replaces availSlots with the slots at the asset's grid positions; a position where
        /// GetSlot returns no slot is skipped.
        /// </summary>
        protected virtual void SetFUEData(string levelName)
        {
            data = LoadFUEStepData(levelName);
            
            // set available info
            availSlots = new List<SceneSlot>();
            foreach (var pos in data.availSlotsPos) {
                var slot = FieldAssistant.main.GetSlot(pos.x, pos.y);
                if (slot)
                {
                    SceneSlot sceneSlot = new SceneSlot(slot);
                    availSlots.Add(sceneSlot);                   
                }
            }
        }

        /// <summary>
        /// Replaces availSlots with just this slot, or with an empty list when the slot is null.
        /// </summary>
        protected virtual void SetCustomAvailSlot(Slot slot)
        {
            availSlots = new List<SceneSlot>();
            if (slot)
            {
                SceneSlot sceneSlot = new SceneSlot(slot);
                availSlots.Add(sceneSlot);                
            }
        }

        // Sets state for all slot colliders
        protected virtual void SetAllColliders(bool state)
        {
            foreach (var slot in FieldAssistant.main.allSlots)
                slot.GetComponent<Collider2D>().enabled = state;
        }

        /// <summary>
        /// Steps call this after the caller has disabled every collider with
        /// SetAllColliders(false), so only the listed slots take taps.
        /// </summary>
        protected virtual void SetAvailColliders(bool state)
        {
            foreach (var slot in availSlots)
                slot.Collider.enabled = state;
        }

        /// <summary>
        /// Needs data from SetFUEData; the SceneSlot is built even if GetSlot returns null, and its
        /// positions then read as zero.
        /// </summary>
        protected virtual void SetCenterSlot()
        {
            centerSlot = new SceneSlot(FieldAssistant.main.GetSlot(data.centerSlotPos.x, data.centerSlotPos.y));
        }

        protected virtual void SetNearSlot()
        {
            nearSlot = new SceneSlot(FieldAssistant.main.GetSlot(data.nearSlotPos.x, data.nearSlotPos.y));
        }

        /// <summary>
        /// The screen-pixel distance between the center and near slots gives the on-screen slot
        /// pitch, which CalcScaleForSlot turns into a mask scale.
        /// </summary>
        protected virtual float GetScale()
        {
            return CalcScaleForSlot(Vector3.Distance(centerSlot.SlotWorldPosition, nearSlot.SlotWorldPosition));
        }

        protected virtual void SetTapBlastImage(Vector3 center, Vector3 scale, Vector3 rotation)
        {
            SetBlastImage("Hand_TapBlast", center, scale, rotation);
        }

        protected virtual void SetPointBlastImage(Vector3 center, Vector3 scale, Vector3 rotation) {
            SetBlastImage("Hand_Point", center, scale, rotation);
        }

        protected virtual void SetArrowBlastImage(Vector3 center, Vector3 scale, Vector3 rotation) {
            SetBlastImage("Arrow_Point", center, scale, rotation);
        }

        protected virtual void SetBlastImage(string prefabName, Vector3 center, Vector3 scale, Vector3 rotation) {
            // instantiate prefab, set parent as windows root, set position and scale
            var go = FindPrefabAndInstantiate(prefabName, data.prefabs, UIMainController.Instance.windowsRoot);
            if (go)
            {
                // The suffix is the count before this image is added, so the first image is named
                // "FUE_Image 0".
                go.name = "FUE_Image " + Images.Count;
                go.transform.position = center;
                go.transform.localScale = scale;
                go.transform.localEulerAngles = rotation;
            }
            Images.Add(go);
        }

        #endregion

        /// <summary>
        /// The popup closes after 0.6 s and the mask fades over 0.5 s, while hint images are
        /// destroyed at once.
        /// </summary>
        protected virtual void SetSceneDefault(UIMatch3FUEWindow popup, UIImageMaskController mask)
        {
            HidePopup(popup, 0.6f);

            HideMask(mask, 0.5f);

            isFueDisplayed = false;

            foreach (var item in Images)
                Destroy(item);
        }

        public virtual void SetSceneDefault() {
            SetSceneDefault(_currPopup as UIMatch3FUEWindow, _currMask);
        }

        /// <summary>
        /// Marks the tutorial ended, saves through StorageController, then notifies OnCompleteTutor
        /// subscribers.
        /// </summary>
        protected virtual void EndAndSaveTutor()
        {
            IsEnded = true;
            MonoSingleton<StorageController>.Instance.SaveAll(true, false);
            if (OnCompleteTutor != null)
            {
                OnCompleteTutor(this);
            }
        }

        /// <summary>
        /// Records the move count and waits while it stays the same and CloseFue has not been
        /// called; the first move or a close ends the step and clears the scene through the popup
        /// and mask fields.
        /// </summary>
        protected IEnumerator CheckCloseFUE() {
            int prefMoves = SessionAssistant.MovesCount;
            yield return new WaitWhile(() => { return (SessionAssistant.MovesCount == prefMoves && canShowFue); });
            canShowFue = true;
            SetSceneDefault(popup, mask);
            yield return null;   
        }

        #region FUE_LOGIC

        /// <summary>
        /// Unlocks the asset's slots, masks the center slot at the measured scale, adds a tap hand
        /// or the caller's replacement, and shows the popup. After the wait, 0.7 s pass before the
        /// HUD and those slots are locked again; restoring all colliders is left to the caller.
        /// </summary>
        protected virtual IEnumerator BlastSlotsFUE(string levelName, string fuePopupTextKey, System.Action tapHintOverride = null, bool controlButtons = true)
        {
            isFueDisplayed = true;
            
            SetFUEData(levelName);
            if (controlButtons)
                HUDController.DisableButtons(true, true);
            SetAvailColliders(true);
            SetCenterSlot();
            SetNearSlot();

            float scale = GetScale();

            // ----- popup ------

            // set image mask parameters and animation for it
            mask = CreateMask(data.maskPrefab, centerSlot.SlotWorldPosition, 0f, 1f, scale, scale);

            // create tap blast prefab
            // -- parameters --
            // position - 1 slot image position, scale, rotation
            if(tapHintOverride == null)
                SetTapBlastImage(centerSlot.SlotWorldPosition, Vector3.one, Vector3.zero);
            else
                tapHintOverride();

            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            
            popup.ShowTextBox(fuePopupTextKey);
            
            // unlock input
            yield return StartCoroutine(CheckCloseFUE());

            yield return new WaitForSeconds(0.7f);
            if (controlButtons)
                HUDController.EnableButtons();
            SetAvailColliders(false);
        }

        /// <summary>
        /// Uses the first bomb on the field unless customBomb is given, and ends without showing
        /// anything when neither exists.
        /// </summary>
        protected virtual IEnumerator TapBomb(string levelName, string fuePopupTextKey, ChipBehaviour customBomb = null, bool controlButtons = true) {
            isFueDisplayed = true;

            ChipBehaviour bomb = FieldAssistant.main.allBombs.FirstOrDefault();
            if(customBomb != null)
            {
                bomb = customBomb;

            }

            if (bomb == null)
                yield break;

            SetFUEData(levelName);
            SetCenterSlot();
            SetNearSlot();

            // Scale is measured from the asset's center and near slots before centerSlot is moved
            // to the bomb's slot, so the mask size follows the asset while its position follows
            // the bomb.
            float scale = GetScale();
            var slot = bomb.GetChip().parentSlot.slot;
            if (slot)
            {
                // The bomb's slot becomes the only unlocked slot, replacing the list from
                // SetFUEData.
                SetCustomAvailSlot(slot);
                centerSlot = new SceneSlot(slot);                
            }
            if (controlButtons)
                HUDController.DisableButtons(true, true);
            SetAvailColliders(true);

            // ----- popup ------
            // set image mask parameters and animation for it
            mask = CreateMask(data.maskPrefab, centerSlot.SlotWorldPosition, 0f, 1f, scale, scale);

            // create tap blast prefab
            // -- parameters --
            // position - 1 slot image position, scale, rotation
            SetTapBlastImage(centerSlot.SlotWorldPosition, Vector3.one, Vector3.zero);

            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            popup.ShowTextBox(fuePopupTextKey);

            // unlock input
            yield return StartCoroutine(CheckCloseFUE());

            if (controlButtons)
                HUDController.EnableButtons();
            SetAvailColliders(false);
           

            yield return new WaitForSeconds(0.7f);
        }

        /// <summary>
        /// Shows the mask and popup like BlastSlotsFUE but changes no colliders and adds no hand,
        /// so whether the player can move depends on the collider state the caller set.
        /// </summary>
        protected virtual IEnumerator NoColiderFUE(string levelName, string fuePopupTextKey, bool controlButtons = true)
        {
            isFueDisplayed = true;

            SetFUEData(levelName);
            if (controlButtons)
                HUDController.DisableButtons(true, true);

            SetCenterSlot();
            SetNearSlot();

            float scale = GetScale();

            // ----- popup -----

            // set image mask parameters and animation for it
            mask = CreateMask(data.maskPrefab, centerSlot.SlotWorldPosition, 0f, 1f, scale, scale);

            // show popup
            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            popup.ShowTextBox(fuePopupTextKey);

            // unlock input
            yield return StartCoroutine(CheckCloseFUE());

            if (controlButtons)
                HUDController.EnableButtons();
            yield return new WaitForSeconds(0.7f);
        }

        // maskless (no mask) fue. Not allow press fue-popup and button card at same time
        protected virtual IEnumerator NoMaskFUE(string levelName, string fuePopupTextKey)
        {
            isFueDisplayed = true;

            SetFUEData(levelName);
            HUDController.DisableButtons(true, true);

            SetCenterSlot();
            SetNearSlot();

            // ----- popup ------

            // show popup
            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            popup.ShowTextBox(fuePopupTextKey);

            // unlock input
            yield return StartCoroutine(CheckCloseFUE());

            HUDController.EnableButtons();
            yield return new WaitForSeconds(0.7f);
        }

        /// <summary>
        /// Points at the booster button of boosterType instead of a slot; the button's rect center
        /// is turned into a screen point for the mask and arrow.
        /// </summary>
        protected virtual IEnumerator ShopBoosterFUE(string levelName, string fuePopupTextKey, BoosterType boosterType)
        {
            isFueDisplayed = true;

            SetFUEData(levelName);
            HUDController.DisableButtons(true, true, boosterType);

            // no colliders

            // set data for inAppNotiController fue
            var btn = HUDController.GetPanelBoosters().FirstOrDefault(b => { return b.boosterType == boosterType; }).boosterButton;
            var scale = FieldCamera.GetFieldScale();
            Vector3 pos = FieldCamera.WorldToScreenPoint(btn.transform.TransformPoint((btn.transform as RectTransform).rect.center));

            // ----- popup -----

            // set image mask parameters and animation for it
            mask = CreateMask(data.maskPrefab, pos, 0f, 1f, 2f, scale);

            // The 0.1 s and 0.8 s pauses stagger the mask, the popup and then the arrow.
            yield return new WaitForSeconds(0.1f);

            // show popup
            popup = ShowPopup(data.popupPrefab, data.popupShownPos, data.popupHidePos);
            popup.ShowTextBox(fuePopupTextKey);

            yield return new WaitForSeconds(0.8f);

            // create tap blast prefab
            // -- parameters --
            // position - 1 slot image position, scale, rotation
            SetArrowBlastImage(pos + Vector3.left * 17f * scale, Vector3.one, new Vector3(0, 0, -90f));

            // unlock input
            yield return StartCoroutine(CheckCloseFUE());

            // The HUD is unlocked right after the wait, with no trailing delay, and colliders are
            // left as the caller set them.
            HUDController.EnableButtons();
        }

        #endregion TUTOR

        protected virtual IEnumerator TutorRoutine()
        {
            yield break;
        }
        /// <summary>
        /// Lets outside code end the current step early; it is ignored when no step is displayed.
        /// </summary>
        public void CloseFue() {
            if (IsFueDisplayed)
                canShowFue = false;
        }

        #region FUE INSTANCES

        /// <summary>
        /// Maps a level number to a factory that adds that level's subclass to the given GameObject
        /// and returns it; a level without an entry has no tutorial controller.
        /// </summary>
        public static Dictionary<int, Func<GameObject, FUEController>> fues = new Dictionary<int, Func<GameObject, FUEController>>()
        {
            { 1, go => go.AddComponent<Level1FUEController>()},
            { 2, go => go.AddComponent<Level2FUEController>()},
            { 3, go => go.AddComponent<Level3FUEController>()},
            { 4, go => go.AddComponent<Level4FUEController>()},
            { 5, go => go.AddComponent<Level5FUEController>()},
            { 6, go => go.AddComponent<Level6FUEController>()},
            { 7, go => go.AddComponent<Level7FUEController>()},
            { 8, go => go.AddComponent<Level8FUEController>()},
            { 11, go => go.AddComponent<Level11FUEController>()},
            { 14, go => go.AddComponent<Level14FUEController>()},
            { 20, go => go.AddComponent<Level20FUEController>()},
            { 26, go => go.AddComponent<Level26FUEController>()},
            { 31, go => go.AddComponent<Level31FUEController>()},
            { 41, go => go.AddComponent<Level41FUEController>()},
            { 45, go => go.AddComponent<Level45FUEController>()},
            { 56, go => go.AddComponent<Level56FUEController>()},
            { 71, go => go.AddComponent<Level71FUEController>()},
            { 116, go => go.AddComponent<Level116FUEController>()},
            { 206, go => go.AddComponent<Level206FUEController>()},
            { 252, go => go.AddComponent<Level252FUEController>()},
            { 308, go => go.AddComponent<Level308FUEController>()},
            { 363, go => go.AddComponent<Level363FUEController>()},
        };

        #endregion
    }
}
