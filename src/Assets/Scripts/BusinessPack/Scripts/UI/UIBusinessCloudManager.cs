/*
 * Each frame, scans the build manager's items and spawns a cloud marker for every built item that
 * is ready and has no active cloud. Markers are cloned from a template that is kept inactive.
 * Items that are not built get activeCloud cleared, which makes any existing marker for them
 * destroy itself in its own Update. Awake exposes the manager through the static Instance.
 */
using DG.Tweening;
using UnityEngine;

namespace Business {
    public class UIBusinessCloudManager : UIBaseWindow {
        public GameObject cloudUITemplate;
        public static UIBusinessCloudManager Instance;

        private void Awake() {
            Instance = this;
        }

        void Start() {
            // The template stays hidden; only active clones are shown.
            cloudUITemplate.SetActive(false);

        }

        public void Update() {
            UpdateBtns();
        }

        public override void OpenWindow() {
            PreventWindowEscape(true);
            base.OpenWindow();
        }

        public void UpdateBtns() {
            // Returns quietly until the game controller, its build manager and the item list
            // exist.
            if (!MonoSingleton<GameController>.HasInstance) return;
            if (MonoSingleton<GameController>.Instance.BuildManager == null) return;
            if (MonoSingleton<GameController>.Instance.BuildManager.items == null) return;

            foreach (var item in MonoSingleton<GameController>.Instance.BuildManager.items) {
                if (item.state == BusinessItem.State.Built) {
                    // Checking activeCloud first keeps a new clone from being made every frame.
                    // Init sets the flag.
                    if (!item.activeCloud && item.Ready()) {
                        UIBusinessCloud cloud = cloudUITemplate.InstantiateClone<UIBusinessCloud>(cloudUITemplate.GetComponent<UIBusinessCloud>());
                        cloud.gameObject.SetActive(true);
                        // Without a store icon, the clone keeps the template's sprite.
                        if(item.storeIcon)
                        cloud.Icon.sprite = item.storeIcon;
                        
                        cloud.Init(item, item.businessBuilding.incomeBtnOffset);
                    }
                }
                else {
                    item.activeCloud = false;
                }
            }
        }
    } 
}
