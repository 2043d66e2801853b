/*
 * Draws the beehive energy bar from the float Value. The ceiling of Value picks how many rings are
 * lit and which bees appear, and the bar is redrawn only when that step changes. Per-frame updates
 * run only once the Beehive booster is unlocked. The component also toggles the beehive together
 * with its reset buttons and plays the filled, stop and appear animations.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Match3Engine;
using UnityEngine.Events;

public class EnergyBarBeehive : MonoBehaviour
{
  public GameObject beehive;
  public Button[] resetBusterButtons;
  public GameObject[] BeehiveRings;
  public Animator[] bees;
  public int[] beesActivateRings;
  public RectTransform finalEffectsAnchor;
  public Transform flyEffectsAnchor;
  public ParticleSystem rainbowPS;
  public float Value;
  public RectTransform tutAnchor1;
  public RectTransform tutAnchor2;

  private int prevVal = -1;
  private bool _isBeehive;
  private Animation anim;
  private bool _beehiveUnlocked;

  void Start()
  {
    anim = GetComponent<Animation>();
    beehive.gameObject.SetActive(false);
    UpdateBeehive();
    // Read after the first UpdateBeehive call, so the bar is drawn once even while locked; with no
    // GameController the booster counts as unlocked.
    _beehiveUnlocked = !GameController.HasInstance || !GameController.Instance.IsBoosterLocked(BoosterType.Beehive);
  }

  void Update()
  {
    if (_beehiveUnlocked) UpdateBeehive();
  }

  void UpdateBees(int value)
  {
    for (int i = 0; i < bees.Length; i++)
    {
      // beesActivateRings needs a threshold for each bee; a bee's idle sound loop starts only when
      // that bee turns on.
      bool active = value >= beesActivateRings[i];
      if (bees[i].gameObject.activeSelf != active)
      {
        bees[i].gameObject.SetActive(active);
        if (active)
        {
          AudioAssistant.PlayCyclic("BeeIdle", 0.3f * (i + 1));
        }
      }
    }
  }

  void UpdateBeehive()
  {
    // For example, Value 2.3 gives step 3: rings 0 to 2 light up and bees with thresholds up to 3
    // appear. The initial prevVal of -1 forces the first draw.
    int step = Mathf.CeilToInt(Value);

    if (Mathf.CeilToInt(step) != prevVal)
    {
      for (int i = 0; i < BeehiveRings.Length; i++)
      {
        BeehiveRings[i].SetActive(i < step);
      }

      UpdateBees(step);

      prevVal = step;
    }
  }

  public Vector3 GetChipBornPos()
  {
    return finalEffectsAnchor.position;
  }

  public void PlayFilledAnim()
  {
    AudioAssistant.Shot("BeehiveReady");

    rainbowPS.Play();
  }

  public void StopFilledAnim()
  {
    if (anim != null) anim.Stop();
    if (rainbowPS != null) rainbowPS.Stop();
    foreach (Animator beeAnimator in bees)
    {
      beeAnimator.SetBool("Out", true);
    }

    AudioAssistant.StopCyclic();
  }

  /// <summary>
  /// Must be run as a coroutine; it waits for AppearAnim to finish before playing IdleAnim.
  /// </summary>
  public IEnumerator PlayRefreshAnim()
  {
    anim.Play("AppearAnim");

    var wait = new WaitWhile(() => anim.isPlaying);
    yield return wait;

    anim.Play("IdleAnim");
  }

  public void HideBeehive()
  {
    beehive.gameObject.SetActive(false);
    foreach (Button resetBooster in resetBusterButtons)
    {
      resetBooster.interactable = false;
    }
    _isBeehive = false;
  }

  public bool IsBeehive()
  {
    return _isBeehive;
  }

  public void ShowBeehive()
  {
    beehive.gameObject.SetActive(true);
    foreach (Button resetBooster in resetBusterButtons)
    {
      resetBooster.interactable = true;
    }
    _isBeehive = true;
  }


  public bool IsBeehiveLocked()
  {
    return !_beehiveUnlocked;
  }
}
