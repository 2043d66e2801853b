/*
 * Plays a gift box animation and then flies the gift out of it. A click runs PlayAnimation, which
 * waits for the Open animator state, spawns the gift prefab and moves it linearly to showPosition.
 * It then starts the flight toward a game UI element without waiting for it and calls callback at
 * once. The gift instance is kept in the gift field between SendGiftStart and SendGiftEnd and is
 * destroyed when the flight sequence completes.
 */
using System.Collections;
using DG.Tweening;
using Gifts;
using UnityEngine;
using UnityEngine.UI;

public class UIAnimatedGift : MonoBehaviour
{
    public Animator animController;
    public GameObject showPosition;
    public GameObject spawnPosition;
    public Button giftButton;
    /// <summary>
    /// Invoked right after the flight starts, while the gift is still moving; PlayAnimation does
    /// not check it for null.
    /// </summary>
    public UnityEngine.Events.UnityAction<UIAnimatedGift> callback;
    public GiftNode Origin;
    public UIBaseGift gift;

    public const float START_TWEEN_DURATION = 1f;
    public const float FLY_TO_POINT_DURATION = 0.666f;
    public const float FLY_TO_POINT_DELAY = 0.1f;
    public const string OPEN_GIFT_ANIMATION = "Open";
    public const string CLOSE_GIFT_ANIMATION = "Close";

    public void OnGiftClick()
    {
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        yield return StartCoroutine(OpenGift());
        yield return StartCoroutine(SendGiftStart());
        // Not awaited, so callback runs while the fly sequence is still playing.
        StartCoroutine(SendGiftEnd());
        callback(this);
    }

    public virtual IEnumerator SendGiftStart()
    {
        // calculate path
        gift = gameObject.InstantiateClone<UIBaseGift>(Origin.GetPrefab(),
            spawnPosition.transform,
            Sibling.SetAsLastSibling);
        // Setting Origin on the spawned view lets subclasses such as the ads or day reward gifts
        // fill their text.
        gift.Origin = Origin;
        Vector3[] startPath = {
                                  gift.transform.position,
                                  showPosition.transform.position 
                              };
        Tween startTween = gift.transform
            .DOPath(startPath, START_TWEEN_DURATION, PathType.Linear, PathMode.Full3D, 10, null);

        // wait here
        Sequence sequence = DOTween.Sequence();
        sequence.Join(startTween);
        sequence.Play();
        // Waits on a sequence containing only the start tween, so the coroutine ends when the move
        // to showPosition stops.
        yield return new WaitUntil(delegate { return !sequence.IsPlaying(); });
    }
    
    public virtual IEnumerator SendGiftEnd()
    {
        Sequence sequence = DOTween.Sequence();
        // The gift object lives only until the fly sequence finishes.
        sequence.OnComplete(delegate { Destroy(gift.gameObject); });

        // Currency gifts fly to the matching currency icon; every other gift flies to the mails
        // notification element.
        if (Origin is ICurrencyGift)
        {
            ICurrencyGift tmpGift = Origin as ICurrencyGift;
            Tween tween = gift.gameObject.FlyToPoint(showPosition,
                    GameObjectExtensions.GetItemOnGameUI(tmpGift.ValueType),
                    FLY_TO_POINT_DURATION)
                .SetDelay(FLY_TO_POINT_DELAY);
            sequence.Join(tween);
        }
        else
        {
            Tween tween = gift.gameObject.FlyToPoint(showPosition,
                    GameObjectExtensions.GetItemOnGameUI(),
                    FLY_TO_POINT_DURATION)
                .SetDelay(FLY_TO_POINT_DELAY);
            sequence.Join(tween);
        }

        // The gift is moved under the main controller's transform before the sequence plays.
        gift.transform.SetParent(UIMainController.Instance.transform);
        sequence.Play();

        yield return new WaitUntil(delegate { return !sequence.IsPlaying(); });
    }
    
    public virtual IEnumerator OpenGift()
    {
        animController.Play(OPEN_GIFT_ANIMATION);
        // Update(0) applies the Play call at once, so the state info read next describes the Open
        // state and its length is what gets waited for.
        animController.Update(0.0f);
        yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);
    }
    
    public virtual void CloseGift()
    {
        animController.Play(CLOSE_GIFT_ANIMATION);
        animController.Update(0.0f);
    }
}
