/*
 * Shows the mole by playing the base show animation and then the spine "start" trigger; hiding
 * plays "end" and deactivates the mole once that completes.
 */
using UnityEngine;

public class UIMoleAnimation : MonoBehaviour 
{
  public UIElementBaseAnimation baseAnimation;
  public UISpineAnimation spineAnimation;

  public void Show()
  {
    gameObject.SetActive(true);

    StartCoroutine(ShowRoutine());
  }

  public void Hide()
  {
    // Stops a pending ShowRoutine so that "start" cannot fire after "end".
    StopAllCoroutines();

    spineAnimation.SetTrigger("end", () => 
      {
        gameObject.SetActive(false);
        baseAnimation.HideElement(); 
      });
  }

  private System.Collections.IEnumerator ShowRoutine()
  {
    baseAnimation.ShowElement();

    while (baseAnimation.IsAnimationPlaying())
    {
      yield return null;
    }

    spineAnimation.SetTrigger("start");
  }
}
