using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

// The chest opened every ten match-3 levels: claiming it gives its rewards and moves it on to the next ten.
public class UIRewardChestPopup : UIBaseWindow
{
    [Serializable]
    public class ChestReward
    {
        public RewardType type;
        public int amount;
    }

    [SerializeField] private List<ChestReward> _rewards = new List<ChestReward>();

    public void OnClaimButtonClick()
    {
        var gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        if (!gameWindow.isChestAvailable)
        {
            CloseWindow();
            return;
        }

        foreach (var reward in _rewards)
        {
            BaseReward.CreateRewardByType(reward.type, reward.amount).ReceiveReward();
        }

        StorageController.Instance.Progress.RewardChestTaked++;
        StorageController.Instance.SaveAll();
        gameWindow.UpdateRewardChestButton();
        CloseWindow();
    }
}
