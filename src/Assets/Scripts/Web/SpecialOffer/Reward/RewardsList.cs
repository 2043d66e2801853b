/*
 * Builds rewards from a JSON array. Each entry has an "id", parsed case-insensitively as a
 * RewardType, and an "amount" string. ReceiveAllRewards grants the rewards in list order.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;

public class RewardsList
{
    public List<BaseReward> Rewards;

    public RewardsList(JSONArray rewardsJSON)
    {
        Rewards = new List<BaseReward>();

        for (int i = 0; i < rewardsJSON.Count; i++)
        {
            RewardType type = RewardType.RandomCoins;
            // Enum.Parse throws on an id that names no RewardType, and int.Parse throws on a
            // non-numeric amount.
            type  = (RewardType)Enum.Parse(typeof(RewardType), (string)rewardsJSON[i]["id"], true);
            int amount = int.Parse((string)rewardsJSON[i]["amount"]);
            BaseReward reward = BaseReward.CreateRewardByType(type, amount);
            Rewards.Add(reward);
        }
    }

    public void ReceiveAllRewards(bool purchased = false)
    {
        Rewards.ForEach(x => x.ReceiveReward());
    }

    // The form another game version calls (ReceiveAllRewards(isPurchased: true)); plain calls keep to the one above.
    public void ReceiveAllRewards(bool isPurchased = false, params object[] none)
    {
        ReceiveAllRewards(isPurchased);
    }

    public CoinsReward GetCoinsReward()
    {
        // Returns the first coins reward, or null if there is none.
        return Rewards.FirstOrDefault(x => x is CoinsReward) as CoinsReward;
    }
}
