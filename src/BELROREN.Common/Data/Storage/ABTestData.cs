/*
 * Stores an A/B test group id, level and variant, keeping BaseData's empty Update and Apply.
 */
using System;
using Assets.Scripts.Core;
using UnityEngine;

[Serializable]
public class ABTestData : BaseData
{
    public string groupId;
    public int level;
    public int variant;
}
