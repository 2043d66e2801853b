/*
 * Mail popup base that turns a mail's reward list into UI items under a layout group, with a plus
 * separator between neighbouring rewards. Through InstantMailSpawn, subclasses choose whether this
 * happens as soon as the mail is set or later, when they call RespawnMail themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMultiRewardPopup : UIBaseMailPopup {
    public UIAdvancedLayoutGroup layourGroup;
    List<UIRewardItem> _rewardItems = new List<UIRewardItem>();
    List<GameObject> _plusItems = new List<GameObject>();

    public virtual bool InstantMailSpawn { get { return true; } }

    protected override void SetMail(Mail mail) {
        base.SetMail(mail);
        if (InstantMailSpawn)
            RespawnMail();
    }

    /// <summary>
    /// Everything built by the previous call is destroyed first, so this can be called repeatedly.
    /// Three rewards give reward, plus, reward, plus, reward: five children in all.
    /// </summary>
    protected void RespawnMail() {
        foreach (UIRewardItem rewardItem in _rewardItems) {
            GameObject.Destroy(rewardItem.gameObject);
        }
        _rewardItems.Clear();
        foreach (GameObject plusObject in _plusItems) {
            GameObject.Destroy(plusObject);
        }
        _plusItems.Clear();


        int rewardIndex = 0;
        foreach (MailRewardBase reward in _mail.Rewards) {

            if (rewardIndex != 0) {
                GameObject goPlusTemplate = ResourceManager.GetResource<GameObject>("RewardPrefabs", "DayCompletePlus");
                GameObject goPlus = Instantiate(goPlusTemplate);
                goPlus.transform.SetParent(layourGroup.transform, false);
                _plusItems.Add(goPlus);
            }

            GameObject go = ResourceManager.GetResource<GameObject>("RewardPrefabs", reward.GetUIPrefabName());
            UIRewardItem obj = Instantiate(go).GetComponent<UIRewardItem>();
            obj.SetReward(reward);
            obj.transform.SetParent(layourGroup.transform, false);
            _rewardItems.Add(obj);

            rewardIndex += 1;
        }

        // The layout is rebuilt once at the end so it accounts for every new child.
        layourGroup.RebuildLayout();
    }
}
