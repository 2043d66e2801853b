/*
 * Clickable marker placed over a business building that shows the item's cloud text. When clicked,
 * it triggers the item's action, flies a copy of its icon to the matching currency icon in the
 * game UI, and removes itself. Init stores the item, sets its activeCloud flag and finds the
 * currency icon. Update destroys the marker as soon as anything clears that flag. The manager only
 * spawns a cloud for items whose flag is false.
 */
using System;
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace Business
{
    public class UIBusinessCloud : UIMapAttachedElement
    {
        public TextMeshProUGUI info;
        public Image Icon;
        public BusinessItem item;
        private UIGameWindow gameUI;
        private Transform currencyParent;

        private RectTransform _cachedCurrencyParent;
        /// <summary>
        /// Three path points: the start, a middle control point and the currency icon's position.
        /// </summary>
        private Vector3[] _cashedPath = new Vector3[3];
        public void Init(BusinessItem item, Vector3 offset)
        {
            this.item = item;
            gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            // The icon of the item's currency in the game UI is the target of the fly-to animation
            // in Action.
            currencyParent = gameUI.currencyController.GetCurrencyItem(item.currencyType).GetIconTransform();
            _cachedCurrencyParent = currencyParent.GetComponent<RectTransform>();

            item.activeCloud = true;
            info.text = item.GetCloudInfo();

            SetTarget(item.businessBuilding.buildingObject.transform, offset);
        }

        
        private void Update()
        {
            if (!item.activeCloud)
            {
                DeleteBtn();
            }

        }

        public override void LateUpdate()
        {
            base.LateUpdate();
        }

        public void Action()
        {
            item.CloudAction();
            var cloneIcon = this.InstantiateClone<Image>(Icon, Sibling.SetAsLastSibling);
            // The clone is moved under the currency icon's parent, so it is no longer under this
            // cloud, which DeleteBtn destroys at the end of Action.
            cloneIcon.transform.parent = currencyParent.parent;

            _cashedPath[0] = Icon.transform.position;
            _cashedPath[2] = currencyParent.position;
            // The middle point is the average of the two ends scaled by Mathf.Sin(45f), which
            // takes radians (about 0.85). For ends (100,200) and (300,400) it comes out near
            // (170,255).
            _cashedPath[1] = new Vector3((_cashedPath[0].x+ _cashedPath[2].x) * Mathf.Sin(45f) / 2f,
                (_cashedPath[0].y + _cashedPath[2].y) * Mathf.Sin(45f) / 2f, currencyParent.position.z);
            var seq1 = cloneIcon.transform.DOPath(_cashedPath, 1f, PathType.CatmullRom).
                OnComplete(() =>
                {
                    // The clone removes itself once the one-second path finishes.
                    DestroyImmediate(cloneIcon.gameObject);
                });
            // Joined with the path, so the clone resizes to the currency icon's sizeDelta over the
            // same second.
            var seq2 = cloneIcon.rectTransform.DOSizeDelta(_cachedCurrencyParent.sizeDelta, 1f);
            var mySequence = DOTween.Sequence();
            mySequence.Append(seq1);
            mySequence.Join(seq2);
            mySequence.Play();
            DeleteBtn();
        }
        public void DeleteBtn()
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
