/*
 * Shows one day of the daily bonus calendar in one of three looks. SetData first switches every
 * optional element off, then turns on the set for the day's state: completed, today's reward, or
 * an upcoming day. The reward picture is always set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyBonusReward : MonoBehaviour
{
    [SerializeField] private TMP_Text _dayTitleActual;
    [SerializeField] private TMP_Text _dayTitleNotActual;
    [SerializeField] private TMP_Text _counterActual;
    [SerializeField] private TMP_Text _counterNext;
    [SerializeField] private GameObject _checkMark;
    [SerializeField] private GameObject _particles;
    [SerializeField] private GameObject _rays;
    [SerializeField] private Image _rewardPicture;
    [SerializeField] private GameObject _actualDayBg;
    [SerializeField] private GameObject _notActualDayBg;

    /// <summary>
    /// Gives each SetData a blank start so elements from a previous state do not remain; the reward
    /// picture is not touched here.
    /// </summary>
    void DisableAll()
    {
        _dayTitleActual.gameObject.SetActive(false);
        _dayTitleNotActual.gameObject.SetActive(false);
        _checkMark.SetActive(false);
        _particles.SetActive(false);
        _rays.SetActive(false);
        _counterActual.gameObject.SetActive(false);
        _counterNext.gameObject.SetActive(false);
        _actualDayBg.SetActive(false);
        _notActualDayBg.SetActive(false);
    }

    public void SetData(DailyBonusRewardData data)
    {
        DisableAll();

        // For day 3 this gives the localized "day_key" text, a space, and 3.
        string dayTitle = Language.Get("day_key", "DailyRewards") + " " + data.Day;

        _rewardPicture.sprite = data.Icon;

        switch (data.RewardUiState)
        {
            // Completed days are dimmed to 0.7 alpha with a check mark and no counter; a
            // CanvasGroup must be on this object.
            case DailyBonusDayState.Completed:
                GetComponent<CanvasGroup>().alpha = 0.7f;
                _checkMark.SetActive(true);
                _dayTitleNotActual.gameObject.SetActive(true);
                _dayTitleNotActual.text = dayTitle;
                _notActualDayBg.SetActive(true);
                break;
            // Today's reward gets full alpha, particles, rays and the highlighted title, counter
            // and background.
            case DailyBonusDayState.Actual:
                GetComponent<CanvasGroup>().alpha = 1f;
                _particles.SetActive(true);
                _rays.SetActive(true);
                _dayTitleActual.gameObject.SetActive(true);
                _counterActual.gameObject.SetActive(true);
                _counterActual.text = data.RewardUiText;
                _dayTitleActual.text = dayTitle;
                _actualDayBg.SetActive(true);
                break;
            // Upcoming days show the plain title with the next-day counter.
            case DailyBonusDayState.Next:
                GetComponent<CanvasGroup>().alpha = 1f;
                _dayTitleNotActual.gameObject.SetActive(true);
                _counterNext.gameObject.SetActive(true);
                _counterNext.text = data.RewardUiText;
                _dayTitleNotActual.text = dayTitle;
                _notActualDayBg.SetActive(true);
                break;
        }
    }
}
