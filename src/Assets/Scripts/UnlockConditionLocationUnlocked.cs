/*
 * Unlock condition met once the current chapter's LocationIndex reaches the index read from XML.
 */
using System;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;

public class UnlockConditionLocationUnlocked : UnlockConditionBase
{
    private int _locationIndex;

    public override bool IsFullfilled()
    {
        Chapter currenChapter = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter();
        return currenChapter.LocationIndex >= _locationIndex;
    }

    public override bool ReadXml(XmlReader subtree)
    {
        try
        {
            // A missing attribute gives null, which Convert.ToInt32 turns into 0; non-numeric text
            // throws, is logged, and yields false.
            _locationIndex = Convert.ToInt32(subtree.GetAttribute("locationindex"));
            return true;
        }
        catch (Exception error)
        {
            Debug.LogError(error.Message);
        }

        return false;
    }
}
