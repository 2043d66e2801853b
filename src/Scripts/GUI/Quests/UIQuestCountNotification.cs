/*
 * Plays an attention animation on the quest notification when the current chapter's day has
 * available quests, and hides it when there are none. The check runs when UpdateCount is called
 * and again every attentionDelay seconds from a coroutine started in Start.
 */
using UnityEngine;
using Assets.Scripts.Quests;
using System.Collections;
using TMPro;

public class UIQuestCountNotification : MonoBehaviour
{
    public TMP_Text countText;
    public Animation attention;
    public float attentionDelay = 60f;

    // Use this for initialization
    void Start()
    {        
        StartCoroutine(AttentionRoutine());
    }

    void GetAvailableQuestsCount()
    {
        SetAttention();
    }

    public void UpdateCount()
    {
        GetAvailableQuestsCount();
    }

    IEnumerator AttentionRoutine()
    {
        while (true)
        {
            // The first periodic check comes one full delay after Start (60 seconds by default).
            yield return new WaitForSeconds(attentionDelay);
            // Replays only while the object is shown and idle, so hiding it at zero quests stops
            // the periodic replays until UpdateCount finds quests again.
            if (attention.gameObject.activeSelf && !attention.isPlaying)
            {
                SetAttention();
            }
        }
    }

    void SetAttention()
    {
        // Without a quest system or a current day it returns early and leaves the current
        // visibility unchanged.
        if (attention == null || !MonoSingleton<QuestSystem>.HasInstance)
            return;

        if (MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay() == null)
            return;

        Day questDay = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().GetCurrentDay();

        int availableCount = questDay.GetAvailableQuests().Count;
        if (availableCount > 0)
        {
            attention.gameObject.SetActive(true);
            attention.Play();
        }
        else
        {
            attention.gameObject.SetActive(false);
        }

    }
}
