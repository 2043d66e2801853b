/// <summary>
/// Shows one of two Alice poses, happy or sad, opening the window first if it isn't visible.
/// Showing one pose activates it and slides it in, then immediately hides and deactivates the
/// other. A Spine trigger goes into triggerOnEnable when the pose is inactive, or is set directly
/// when it is already active. HideAlice slides the chosen pose out and deactivates it after its
/// last tween completes.
/// </summary>
public class UIMatch3AliceWindow : UIBaseWindow
{
    public UITweenMoveAnimation HappyAliceTrans;
    public UITweenMoveAnimation SadAliceTrans;

    public void ShowAlice(bool happy, string trigger = null)
    {
        if(!IsWindowVisible())
        {
            OpenWindow();
        }

        UITweenMoveAnimation showAlice = happy ? HappyAliceTrans : SadAliceTrans;
        UITweenMoveAnimation hideAlice = happy ? SadAliceTrans : HappyAliceTrans;

        if(!string.IsNullOrEmpty(trigger))
        {
            if(!showAlice.gameObject.activeSelf)
            {
                showAlice.GetComponentInChildren<UISpineAnimation>(true).triggerOnEnable = trigger;
            }
            else
            {
                showAlice.GetComponentInChildren<UISpineAnimation>().SetTrigger(trigger);
            }
        }
        
        showAlice.gameObject.SetActive(true);
        showAlice.ShowElement();

        hideAlice.HideElement();
        hideAlice.gameObject.SetActive(false);
    }

    public void HideAlice(bool happy)
    {
        UITweenMoveAnimation alice = happy ? HappyAliceTrans : SadAliceTrans;
        
        alice.HideElement();
        alice.OnLastTweenComplete += () =>
            {
            alice.gameObject.SetActive(false);
            };
    }
}
