/*
 * Builds the achievement rows on the first enable, one row per achievement keyed by its integer
 * id, and rebuilds them whenever achievements are reset. Each enable refreshes every row and
 * reorders the rows: claimable rewards go first, claimed or fully completed ones go last, and rows
 * with a pending notification go on top. If new achievements exist, it then scrolls to each
 * notified row in turn and plays its unlock animation. Progress change events refresh only the
 * matching row's progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievements : MonoBehaviour
{
    [SerializeField]
    private ScrollRect _scroll;
    [SerializeField]
    private UIAchievementElement _UIAchievementElementPrefab;
    [SerializeField]
    private RectTransform _achievementsRootObject;

    private Dictionary<int, UIAchievementElement> _achievementList;

    /// <summary>
    /// Guards the one-time build and the static event subscriptions, which OnDestroy removes.
    /// </summary>
    private bool _initialized;
    
    void OnEnable()
    {
        if (!_initialized)
        {
            _initialized = true;
            ResetAchievementList();
            Achievements.OnAchievementsReset += ResetAchievementList;
            Achievements.OnChangeAchievementProgress += UpdateAchievementUI;
        }
        
        foreach (var achievement in _achievementList)
        {
            // Unity's implicit bool check skips rows whose objects have been destroyed.
            if (achievement.Value)
            {
                achievement.Value.UpdateText();
                achievement.Value.UpdateUI();
            }
        }
        
        SortAchievementList();

        if (Achievements.HasNewAchievements())
        {
            NotifyAboutNewAchievements();
        }
    }

    void SortAchievementList()
    {
        // Keys are walked in reverse of the dictionary's enumeration order, so rows moved to the
        // front keep their list order while rows moved to the back end up reversed. Rows with no
        // pending rewards and none claimed stay where they are.
        var keys = _achievementList.Keys.Reverse();
        
        foreach (var key in keys)
        {
            var achv = MonoSingleton<Achievements>.Instance.GetOrCreateAchievement((AchievementId)key);

            if (achv.HasRewards)
            {
                //If not wait for animation.
                if (!achv.HasNotify)
                    _achievementList[key].GetComponent<RectTransform>().SetAsFirstSibling();
            }

            else
            {
                if (achv.Rewards > 0 || achv.CompleteAll)
                    _achievementList[key].GetComponent<RectTransform>().SetAsLastSibling();
            }
        }

        // A second pass lifts rows with a pending notification above everything else, so their
        // unlock animations play at the top.
        foreach (var key in keys)
        {
            var achv = MonoSingleton<Achievements>.Instance.GetOrCreateAchievement((AchievementId)key);

            if (achv.HasNotify)
            {
                _achievementList[key].GetComponent<RectTransform>().SetAsFirstSibling();
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(_scroll.GetComponent<RectTransform>());
    }

    void ResetAchievementList()
    {
        // Old rows are destroyed before a new dictionary replaces the old one.
        if (_achievementList != null && _achievementList.Count > 0)
        {
            foreach (var go in _achievementList)
            {
                Destroy(go.Value.gameObject);
            }
        }

        _achievementList = new Dictionary<int, UIAchievementElement>();

        var allAchievements = Achievements.GetAchievementsList();

        foreach (var achv in allAchievements)
        {
            UIAchievementElement achvObject = Instantiate(_UIAchievementElementPrefab, _achievementsRootObject, false);

            // Add throws if two achievements share an id.
            _achievementList.Add((int)achv.Id, achvObject);

            var gameAchv = MonoSingleton<Achievements>.Instance.GetOrCreateAchievement(achv.Id);
            
            achvObject.Init(gameAchv);
            achvObject.UpdateUI();
        }
    }
    
    void UpdateAchievementUI(Achievements.Achievement achv)
    {
        // Achievements without a row are ignored.
        if (_achievementList.TryGetValue((int)achv.Id, out var achvObject))
        {
            achvObject.UpdateProgress();
        }
    }

    void NotifyAboutNewAchievements()
    {
        StartCoroutine(NotifyAboutNewAchvsRoutine());
    }

    IEnumerator NotifyAboutNewAchvsRoutine()
    {
        foreach (var item in _achievementList)
        {
            var achv = MonoSingleton<Achievements>.Instance.GetOrCreateAchievement((AchievementId)item.Key);
            
            // Each notified row waits 1 s, scrolls into view if needed, is marked notified and
            // finishes its unlock animation before the next row starts.
            if (achv.HasNotify)
            {
                yield return new WaitForSeconds(1f);

                var sIndex = item.Value.GetComponent<RectTransform>().GetSiblingIndex();
                var step = 1f / _achievementList.Count;
                
                // Scrolls when the row is below the second position or the view is not already
                // near the top. Example: with 11 rows, a row at index 5 scrolls to 1 - 5/10 = 0.5.
                if (sIndex > 1 || _scroll.verticalNormalizedPosition < 1f - step)
                {
                    var achvNormPos = 1f - sIndex / (float) (_achievementList.Count - 1);
                    _scroll.DOVerticalNormalizedPos(achvNormPos, 0.3f);

                    yield return new WaitForSeconds(0.5f);
                }

                achv.Notify();

                yield return StartCoroutine(item.Value.UnlockAnimationRoutine());

                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    void OnDestroy()
    {
        Achievements.OnChangeAchievementProgress -= UpdateAchievementUI;
        Achievements.OnAchievementsReset -= ResetAchievementList;
    }
}
