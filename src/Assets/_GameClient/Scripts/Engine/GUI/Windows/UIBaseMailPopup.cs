/*
 * Shows one Mail in a popup. SetMail fills the sprite, the localized body lines, the button label
 * and an optional coin cost from the mail. OpenMailPopup calls SetMail before opening, so the view
 * is filled before the window appears. The mail is held in _mail until the window closes. On
 * close, CloseWindow reports Accepted to any stored callback and then clears it.
 */
using System;
using System.Linq;
using Assets.Scripts.Utilities;
using RanchoBlastAnalytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBaseMailPopup : UIPopupWindow
{
	public override void CloseWindow()
	{
		// _mail is cleared before the callback runs, so a callback that inspects this popup finds
		// no mail.
		_mail = null;
		if (_callback != null)
		{
			_callback(new PopupCallbackParameters
			{
				CallbackType = PopupCallbackType.Accepted
			});
			// Clearing the callback stops a second close from reporting Accepted again.
			_callback = null;
		}

		base.CloseWindow();
	}

	public void OpenMailPopup(Mail mail)
	{
		OpenMailPopup(mail, null);
	}

	public virtual void OpenMailPopup(Mail mail, Action<PopupCallbackParameters> callback)
	{
		SetMail(mail);
		OpenPopup(callback);
	}

	protected virtual void SetMail(Mail mail)
	{
		_mail = mail;
		if (mailImage != null)
		{
			// The sprite is looked up by the mail's UISpriteName in the "MailSprites" group of the
			// common resources bundle.
			mailImage.sprite = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "MailSprites", _mail.UISpriteName, "png", false);
		}

		for (int i = 0; i < textElements.Length; i++)
		{
			// Body keys are numbered by text slot. With MailTextKey "welcome" and three elements,
			// the keys tried are "welcome.0", "welcome.1" and "welcome.2". A slot whose key is
			// missing from the "Mails" table is blanked, so text from a previously shown mail does
			// not stay behind.
			string textKey = string.Format("{0}.{1}", _mail.MailTextKey, i);

			if (Language.Has(textKey, "Mails"))
			{
				string text = Language.Get(textKey, "Mails");
				textElements[i].text = TextUtils.ReplaceDialogueTextByUserInput(text);
			}
			else
			{
				textElements[i].text = string.Empty;
			}
		}

		if (buttonTextElement != null)
		{
			buttonTextElement.text = Language.Get(_mail.ButtonTextKey, "Mails");
		}

		if (goCost != null)
		{
			// Only the first coin reward sets the cost display. Other reward types never show a
			// cost.
			var coinsReward = _mail.Rewards.FirstOrDefault(x => x is CoinsMailReward) as CoinsMailReward;
			if (coinsReward != null)
			{
				goCost.SetActive(true);
				if (costTextElement != null)
				{
					costTextElement.gameObject.SetActive(true);
					costTextElement.text = coinsReward.Coins.ToString();
				}

				if (costSpriteNumber != null)
				{
					costSpriteNumber.Number = coinsReward.Coins;
				}
			}
			else
			{
				goCost.SetActive(false);
				if (costTextElement != null)
				{
					costTextElement.gameObject.SetActive(false);
				}
			}
		}
	}

	public Image mailImage;

	public TMP_Text titleTextElement;

	public TMP_Text[] textElements;

	public TMP_Text buttonTextElement;

	public GameObject goCost;

	public TMP_Text costTextElement;
    
	public UISpriteNumber costSpriteNumber;

	/// <summary>
	/// The mail currently shown. SetMail sets it and closing clears it, so subclasses check it for
	/// null before claiming it.
	/// </summary>
	protected Mail _mail;
}
