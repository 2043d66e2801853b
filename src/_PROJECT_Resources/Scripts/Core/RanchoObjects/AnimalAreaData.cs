/*
 * Serializable per-area state: its coins, level, level cap, quest pack and journal entry.
 */
using System;
using Assets.Scripts.Quests;
using UnityEngine;

[Serializable]
public class AnimalAreaData
{
    public string key;
    public int currentCoins;
    public int currentLevel;

    public int maxLevel;

   public AnimalAreaPack questPack;
   public JournalAnimalArea journalAnimalArea;

    /// <summary>
    /// Deducts only when enough coins remain: with 10 coins, a cost of 15 returns false and leaves
    /// 10, while a cost of 10 leaves 0.
    /// </summary>
    public bool TrySubstractCoins(int coins)
    {
        if (currentCoins >= coins)
        {
            currentCoins -= coins;
            return true;
        }

        return false;
    }
       
}
