/*
 * A mail reward for unlimited lives. Perion is copied from an UnlimitedLivesReward's amount, is
 * granted through the game controller, and is displayed as that number followed by the text
 * localized from key min_key in DailyRewards.
 */
using System.Xml;


public class InfinityLivesMailReward : MailRewardBase
{
    public int Perion { get; private set; }


    public void FromBaseReward( UnlimitedLivesReward reward )
    {
        Perion = reward.GetAmount();
    }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddUnlimitedLives(Perion);
    }

    public override string GetUIPrefabName()
    {
        return string.Empty;
    }

    public override string GetUIText()
    {
        return string.Format("{0}{1}", Perion, Language.Get("min_key", "DailyRewards"));
    }

    /// <summary>
    /// Returns false without reading anything, so this reward can't be built from mail XML.
    /// </summary>
    public override bool ReadXml(XmlReader subtree)
    {
        return false;
    }
}
