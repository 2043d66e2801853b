/*
 * A lives popup whose description line depends on whether infinite lives are active. Its send and
 * ask actions close the popup and then open the matching Facebook flow.
 */
using TMPro;
using UnityEngine;

public class UILivesPopup : UIPopupWindow
{
    [SerializeField] private TMP_Text _topDescriptionLabel;

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The label is optional. Without it, the popup opens with no text change.
        if (_topDescriptionLabel == null)
            return;
        if (MonoSingleton<GameController>.Instance.IsInfinityLivesActive)
        {
            _topDescriptionLabel.text = Language.Get("LivesPopup.Text3", "Common");
        }
        else
        {
            _topDescriptionLabel.text = Language.Get("LivesPopup.Text1", "Common");
        }
    }

    public virtual void SendLives()
    {
        CloseWindow();
        FacebookActions.TryOpenSendLives();
    }

    public virtual void AskForLives()
    {
        CloseWindow();
        FacebookActions.TryOpenAskLives();
    }
}
