/*
 * A mail definition read from XML. ReadXml takes the display attributes from the mail element,
 * builds one reward object per reward element according to its type attribute, and keeps only the
 * rewards whose own parsing succeeds. ReceiveAllRewards queues the rewards in the reward display
 * window, sets a currency source on coin, currency and booster rewards from the mail id prefix,
 * and then grants each reward. Rewards stays null until ReadXml runs, so ReadXml must come first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;

public class Mail {
	public Mail(string id) {
		Id = id;
	}

	public string Id { get; private set; }
	public string PrefabName { get; private set; }
	public string IconName { get; private set; }
	public string UISpriteName { get; private set; }
	public string TitleTextKey { get; private set; }
	public string MailTextKey { get; private set; }
	public string ButtonTextKey { get; private set; }
	public string ButtonIconName { get; private set; }

	public List<MailRewardBase> Rewards { get; private set; }

	public void ReceiveAllRewards() {
		// The display gets the same reward objects before their sources are set and before they
		// are granted.
		UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer").QueueRewardsList(Rewards);
			

		// An id such as achv_1 sets Achievement. An id with none of the three prefixes leaves
		// Source null, and the reward then falls back to DefaultMailReward.
		var coinsRewards = Rewards.Where(r => r as CoinsMailReward != null).Cast<CoinsMailReward>();

		foreach (var coinsReward in coinsRewards) {
			if (Id.StartsWith("achv")) {
				coinsReward.Source = CurrencySource.Achievement;
			}
			if (Id.StartsWith("Feed")) {
				coinsReward.Source = CurrencySource.PetFeed;
			}
			if (Id.StartsWith("MissingFor")) {
				coinsReward.Source = CurrencySource.MissingForNDays;
			}
				

		}

		var currencyRewards = Rewards.Where(r => r as CurrencyMailReward != null).Cast<CurrencyMailReward>();

		foreach (var currencyReward in currencyRewards) {
			if (Id.StartsWith("achv")) {
				currencyReward.Source = CurrencySource.Achievement;
			}
			if (Id.StartsWith("Feed")) {
				currencyReward.Source = CurrencySource.PetFeed;
			}
			if (Id.StartsWith("MissingFor")) {
				currencyReward.Source = CurrencySource.MissingForNDays;
			}
		}

		var boosterRewards = Rewards.Where(r => r as BoosterMailReward != null).Cast<BoosterMailReward>().ToList();

		foreach (var boosterReward in boosterRewards) {
			if (Id.StartsWith("achv")) {
				boosterReward.Source = CurrencySource.Achievement;
			}
			if (Id.StartsWith("Feed")) {
				boosterReward.Source = CurrencySource.PetFeed;
			}
			if (Id.StartsWith("MissingFor")) {
				boosterReward.Source = CurrencySource.MissingForNDays;
			}
		}

		// Granting runs last, so every reward sees the source set above.
		Rewards.ForEach(x => x.ReceiveReward());


	}

	public bool ReadXml(XmlReader reader) {
		reader.MoveToContent();
		PrefabName = reader.GetAttribute("prefabName");
		IconName = reader.GetAttribute("iconName");
		UISpriteName = reader.GetAttribute("uiSprite");
		TitleTextKey = reader.GetAttribute("titleTextKey");
		MailTextKey = reader.GetAttribute("mailTextKey");
		ButtonTextKey = reader.GetAttribute("buttonTextKey");
		ButtonIconName = reader.GetAttribute("buttonIconName");
		Rewards = new List<MailRewardBase>();

		try {
			reader.MoveToContent();
			// The reader MailSystem passes in covers only this mail, so the search stops at the
			// end of the mail.
			while (reader.ReadToFollowing("reward")) {
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element) {
					var elementReader = reader.ReadSubtree();
					// The type attribute is read from the outer reader, which stays on the reward
					// element until the subtree reader is consumed.
					var type = reader.GetAttribute("type");
					MailRewardBase mailReward = null;
					switch (type) {
						case "coins":
							mailReward = new CoinsMailReward();
							break;
						case "currency":
							mailReward = new CurrencyMailReward();
							break;
						case "booster":
							mailReward = new BoosterMailReward();
							break;
						case "cloth":
							mailReward = new CharacterClothMailReward();
							break;
						case "lives":
							mailReward = new LivesMailReward();
							break;
						// An unknown type is only logged and skipped, and the rest of the mail
						// still loads.
						default:
							Debug.LogFormat("Unknown action type: {0}", type);
							break;
					}

					// A reward whose ReadXml returns false is dropped.
					if (mailReward != null && mailReward.ReadXml(elementReader)) {
						Rewards.Add(mailReward);
					}
				}
			}
		} catch (System.Exception e) {
			// On an exception, the rewards already added stay in Rewards even though the method
			// returns false.
			Debug.LogError(e.Message);
			return false;
		}

		return true;
	}
}
