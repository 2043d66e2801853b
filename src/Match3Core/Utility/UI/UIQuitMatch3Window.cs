/*
 * Quit confirmation shown while a match-3 level is paused. It lists the level's collecting tasks
 * and shows one of two descriptions, depending on whether infinite lives are active. Update
 * rechecks that every frame. The play button and the escape button both continue the session. The
 * close button records the level as failed, ends the session and takes a heart. It then opens the
 * retry window if hearts remain or infinite lives are active. Otherwise it may queue a no-lives
 * special offer for the next garden load and quits the level. SetData appends task items, and
 * CloseWindow destroys them.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

public class UIQuitMatch3Window : UIBaseWindow
{
    public GameObject TaskItemTemplate;
    public Transform TaskItemsContainer;
    public GameObject DefaultDescription;
    public GameObject InfinityLivesDescription;

    public override void OpenWindow()
    {
        base.OpenWindow();
        HUDController.ShowInventory(true);
        HUDController.HideHUD();
        HUDController.ShowAlice(false);
        DefaultDescription.SetActive(!GameController.Instance.IsInfinityLivesActive);
        InfinityLivesDescription.SetActive(GameController.Instance.IsInfinityLivesActive);

    }

    /// <summary>
    /// SetActive is called only when the shown description no longer matches the infinite-lives
    /// state, so nothing changes on most frames.
    /// </summary>
    void Update()
    {
        if (GameController.Instance.IsInfinityLivesActive)
        {
            if (DefaultDescription.activeSelf)
            {
                DefaultDescription.SetActive(false);
                InfinityLivesDescription.SetActive(true);
            }
        }
        else
        {
            if (!DefaultDescription.activeSelf)
            {
                DefaultDescription.SetActive(true);
                InfinityLivesDescription.SetActive(false);
            }             
        }
    }

    public override void CloseWindow()
    {
        // Clearing here lets the next SetData start from an empty container.
        foreach (Transform t in TaskItemsContainer)
            Destroy(t.gameObject);
        base.CloseWindow();
    }

    public void ButtonPlayAction()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            MonoSingleton<SessionAssistant>.Instance.ContinueSession();
            CloseWindow();
        }
    }

    public void SetData(List<CollectingTask> collectingData)
    {
        foreach (var collectTask in collectingData)
        {
            var item = Instantiate(TaskItemTemplate, TaskItemsContainer, false);
            var task = item.GetComponent<UICollectTaskInfo>();
            task.SetIcon(collectTask.TargetId);
            task.SetData(collectTask.Collected, collectTask.Need);
        }
    }

    public void ButtonCloseAction()
    {
        SessionAssistant.logic.TrackLevelFailed();
        
        MonoSingleton<SessionAssistant>.Instance.EndSession();
        GameController.Instance.TrySubstractHeart();
        CloseWindow();

        // Unlike the out-of-moves window, active infinite lives also allow a retry when the hearts
        // have run out.
        if (GameController.Instance.GetHearts() >= 1 || GameController.Instance.IsInfinityLivesActive)
        {
            var window = UIMainController.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
            window.SetData(GameController.Instance.GetMatch3Level());
            window.OpenWindow();
        }
        else
        {
            // Registered before QuitMatch3Level runs.
            CheckForNoLivesSpecialOffer();

            GameController.Instance.QuitMatch3Level();
        }
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape resumes the game rather than quitting the level.
        ButtonPlayAction();
    }

    void CheckForNoLivesSpecialOffer()
    {
        // The offer is queued only when the player has no hearts and no boosters; it runs on the
        // next garden load, not immediately.
        if (GameController.Instance.GetHearts() > 0)
        {
            return;
        }
        
        if (GameController.Instance.IsAnyBoosterExists())
        {
            return;
        }
            
        GameController.Instance.AddActionOnGardenLoad(ShowNoLivesSpecialOffer);
    }

    private void ShowNoLivesSpecialOffer()
    {
        GameController.Instance.SpecialOffers.ShowRandomSpecialOffer(SpecialOfferLocation.NoLives);
    }
}
