/*
 * A mail reward that grants hearts. ReadXml sets Lives from an amount element, ReceiveReward adds
 * that many through the game controller, and the UI shows the Life prefab with the count.
 */
using System;
using System.Xml;
using UnityEngine;


public class LivesMailReward : MailRewardBase {

    public int Lives { get; private set; }

    public override void ReceiveReward()
    {
        MonoSingleton<GameController>.Instance.AddRewardHearts(Lives);
    }

    public override string GetUIPrefabName()
    {
        return "Life";
    }

    public override string GetUIText()
    {
        return Lives.ToString();
    }

    public override bool ReadXml(XmlReader subtree) {
        string tag = string.Empty;
        string text = string.Empty;

        try {
            subtree.MoveToContent();
            while (subtree.Read()) {
                if (subtree.NodeType != XmlNodeType.Element) {
                    continue;
                }

                tag = subtree.Name;
                // The extra Read steps from the element start onto its text node, so Value holds
                // the element's text; for amount 3, Lives becomes 3. Text that isn't a number
                // makes Convert throw, and the catch logs the tag and text and returns false.
                subtree.Read();
                text = subtree.Value;

                switch (tag) {
                    case "amount":
                        Lives = Convert.ToInt32(text);
                        break;
                }
            }

            return true;
        } catch (System.Exception ex) {
            Debug.LogError(ex.Message);
            Debug.LogErrorFormat("{0} {1}", tag, text);
        }

        return false;
    }
}
