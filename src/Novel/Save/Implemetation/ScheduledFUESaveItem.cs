/*
 * Serializable record naming one scheduled FUE, as stored in SavesData.ScheduledFUEs.
 */
using System;

[Serializable]
public class ScheduledFUESaveItem
{
    public string name;
}
