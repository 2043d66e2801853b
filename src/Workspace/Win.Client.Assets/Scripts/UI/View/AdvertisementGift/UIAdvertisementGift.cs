/*
 * Turns a click on an advertisement gift into a reward, once per showing of the ad popup: it plays
 * the "Open" animation, waits for that clip to end, then invokes the send callback. A static flag,
 * shared by every instance, blocks repeat clicks until the window-close coroutine clears it after
 * a fixed delay. A separate flight effect hides the gift and sends a clone of its icon to the
 * coin, hearts or level-button element picked by reward type.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIAdvertisementGift : MonoBehaviour
{
    private Animator animController;
    public GameObject gift;
    private Image giftIcon;
    private TMP_Text giftText;

    private DOTweenAnimation giftAnimation;

    private Action onSend;
    private UIGameWindow gameUI;

    private UIAdvertisementPopup advertisementPopup;

    /// <summary>
    /// Флаг указывает на то что пользователь уже забирал reward в данный момент показа окна рекламы.
    /// </summary>
    private static bool wasUsed = false;

    /// <summary>
    /// Flight timings in seconds: the move to the gift, then the curved path and the shrink, and
    /// the pause before the path starts.
    /// </summary>
    private const float DURATION_PART_1 = 1f;
    private const float DURATION_PART_2 = 1.2f;
    private const float DURATION_DELAY = 1.5f;

    public void OnGiftClick()
    {
        if (!wasUsed)
        {
            animController.Play("Open"); //animation
            // Evaluating the animator at once switches it to "Open", so SendReward reads the Open
            // clip's length rather than the previous state's.
            animController.Update(0.0f);
            wasUsed = true;
            StartCoroutine(SendReward());
        }
    }

    private IEnumerator SendReward()
    {
        yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);        
        onSend.Invoke();
    }

    private void SetGiftIcon()
    {
        giftIcon.gameObject.SetActive(true);
        giftIcon.preserveAspect = true;
    }

    private void PlayAnimation(RewardType rewardType)
    {
        gift.SetActive(false);

        Vector3[] pointArray = new Vector3[3];
        pointArray[0] = giftIcon.transform.position;
        pointArray[2] = GetEndPoint(rewardType);
        // The control point keeps the start z, and Mathf.Sin takes radians, so sin(45) ≈ 0.851.
        // For start (0,0) and end (100,200), x ≈ 100·0.851/2 ≈ 42.5. Since the start is lower, y
        // uses the factor 1+0.851, giving ≈ 185.
        pointArray[1] = new Vector3((pointArray[0].x + pointArray[2].x) * Mathf.Sin(45) / 2, (pointArray[0].y + pointArray[2].y) * ((pointArray[0].y > pointArray[2].y ? 0 : 1) + Mathf.Sin(45)) / 2, pointArray[0].z);

        Image cloneGift = InstantiateExtension.InstantiateClone(this, giftIcon);
        cloneGift.transform.position = transform.position;

        // The tweens are joined, so they all start together. The clone moves for 1s, waits until
        // 1.5s, then follows the path until 2.7s. It shrinks during the first 1.2s, its text goes
        // clear at once, and the icon fades out from 0.6s to 1.8s.
        Sequence seq = DOTween.Sequence();
        Tween part1 = cloneGift.transform.DOMove(gift.transform.position, DURATION_PART_1);
        Tween part2 = cloneGift.transform.DOPath(pointArray, DURATION_PART_2, PathType.CatmullRom).OnComplete(() =>
        {
            DestroyImmediate(cloneGift);
        }).SetDelay(DURATION_DELAY);
        Tween part3 = cloneGift.rectTransform.DOScale(Vector2.one / 2, DURATION_PART_2);
        Tween part4 = cloneGift.transform.GetChild(0).GetComponent<TMP_Text>().DOFade(0, 0f);
        Tween part5 = cloneGift.DOFade(0, DURATION_PART_2).SetDelay(0.6f);

        seq.Join(part1);
        seq.Join(part2);
        seq.Join(part3);
        seq.Join(part4);
        seq.Join(part5);
        seq.Play();
    }

    private Vector3 GetEndPoint(RewardType rewardType)
    {
        Vector3 endPosition = new Vector3();
        switch (rewardType)
        {
            case RewardType.Coins:
                UICurrencyItem item = gameUI.currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
                endPosition = item.transform.position;
                break;
            case RewardType.Lives:
                endPosition = gameUI.heartsCountTextElement.transform.position;
                break;
            // Any reward other than coins or lives flies to the level button.
            default:
                endPosition = gameUI.match3LevelButtonAnimation.transform.position;
                break;
        }
        return endPosition;
    }

    private IEnumerator CloseGift()
    {
        yield return new WaitForSeconds(2.4f);
        animController.Play("Close");
    }

    private IEnumerator CloseWindow()
    {
        yield return new WaitForSeconds(2.2f);
        wasUsed = false; //до закрытия.        
        advertisementPopup.CloseWindowAction();
    }

    private void StartCloseWindow()
    {
        StartCoroutine(CloseWindow());
    }

    private void StartCloseGift()
    {
        StartCoroutine(CloseGift());
    }
}
