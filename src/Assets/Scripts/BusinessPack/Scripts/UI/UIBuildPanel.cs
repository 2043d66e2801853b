/*
 * Build-mode window with Confirm, Cancel and Remove buttons. While BuildManager is in build mode,
 * each left click is raycast into the scene. Hitting an empty zone of the matching size moves the
 * building there as a transparent preview and enables Confirm and Cancel. The button handlers
 * restore the HUD and pass on to BuildManager, and opening or closing the panel closes or reopens
 * the business clouds.
 */
using Business;
using UnityEngine;
using UnityEngine.UI;

namespace Business
{
    public class UIBuildPanel : UIBaseWindow
    {
        public Transform buildPanelRoot;
        public Button confirmBtn;
        public Button cancelBtn;
        public Button removeBtn;

        private void Start()
        {
        }

        private void Update()
        {
            if (MonoSingleton<GameController>.Instance.BuildManager.buildMode)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;

                    // Physics.Raycast hits only 3D colliders, so zones need one; clicks on
                    // occupied zones, zones of the wrong type or empty space are ignored.
                    if (Physics.Raycast(ray, out hit))
                    {
                        var hitCollider = hit.collider.GetComponent<Business.BuildZone>();

                        if (hitCollider != null && hitCollider.empty && hitCollider.type == MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.item.buildType)
                        {
                            ConfirmSetInteractable(true);
                            CancelSetInteractable(true);
                            // The preview turns transparent and then moves; SetBuildZone frees the
                            // zone it leaves.
                            MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.SetTransperent();
                            MonoSingleton<GameController>.Instance.BuildManager.businessBuilding.SetBuildZone(hitCollider);
                        }
                    }
                }
            }
        }

        public void Confirm()
        {
            ShowHUD();

            MonoSingleton<GameController>.Instance.BuildManager.ConfirmBuild();
        }

        public void Cancel()
        {
            ShowHUD();

            MonoSingleton<GameController>.Instance.BuildManager.Cancel();
        }

        public void Remove()
        {
            ShowHUD();

            MonoSingleton<GameController>.Instance.BuildManager.Remove();
        }

        public void ShowHUD()
        {
            // Checks that GameUI exists before fetching it, so nothing happens when that window is
            // absent.
            if (UIMainController.Instance.HasWindow("GameUI"))
            {
                var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

                if (gameWindow != null)
                    gameWindow.ShowHUD();
            }
        }

        public void ConfirmSetInteractable(bool i)
        {
            confirmBtn.interactable = i;
        }

        public void CancelSetInteractable(bool i)
        {
            cancelBtn.interactable = i;
        }

        public void RemoveSetInteractable(bool i)
        {
            removeBtn.interactable = i;
        }

        public override void OpenWindow()
        {
            base.OpenWindow();
            // Opening needs the GameUI window, whose bottom elements are hidden while building.
            UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").HideBottomElements();

            if (UIBusinessCloudManager.Instance != null)
            {
                UIBusinessCloudManager.Instance.CloseWindow();
            }
        }

        public override void CloseWindow()
        {
            base.CloseWindow();

            if (UIBusinessCloudManager.Instance != null)
            {
                UIBusinessCloudManager.Instance.OpenWindow();
            }
        }
    }
}
