/*
 * Delivers a mail during a cutscene. Without instantDisplay it only adds the mail by id. With
 * instantDisplay, it creates the mail's popup window under GameUI when needed, opens it, and
 * claims the mail when the popup closes. Update finishes the action once there is no popup or the
 * popup is completely closed, so the plain path finishes on the first Update. ReadXml fills the
 * fields from child elements.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	internal class ActionAddMail : ActionBase
	{
		public string mailId;

		public bool instantDisplay;

		private Mail _mail;

		private UIBaseMailPopup _mailPopup;

		public override void Start()
		{
			base.Start();
			this.AddMail();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			this.AddMail();
		}

		public override void Update()
		{
			// A popup that has not yet reported itself completely closed keeps the action running.
			if (this._mailPopup == null || this._mailPopup.IsWindowCompletelyClosed())
			{
				base.Finish();
			}
		}

		private void AddMail()
		{
			if (this.instantDisplay)
			{
				this._mail = MonoSingleton<GameController>.Instance.MailSystem.GetMailById(this.mailId);
				// The popup prefab is loaded from Resources under "MailWindows/" plus the mail's
				// PrefabName. It is attached only when no window of that name exists yet; later
				// mails reuse it.
				if (!UIMainController.Instance.HasWindow(this._mail.PrefabName))
				{
					GameObject original = Resources.Load<GameObject>("MailWindows/" + this._mail.PrefabName);
					UIGameWindow window = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
					window.AddChildPopup(original.GetComponent<UIBaseWindow>());
				}
				this._mailPopup = UIMainController.Instance.GetWindow<UIBaseMailPopup>(this._mail.PrefabName);
				this._mailPopup.OpenMailPopup(this._mail, new Action<PopupCallbackParameters>(this.OnCloseMailPopupWindow));
				return;
			}
			MonoSingleton<GameController>.Instance.AddMail(this.mailId);
		}

		private void OnCloseMailPopupWindow(PopupCallbackParameters obj)
		{
			// _mail is set only on the instant path, so only mails shown here are claimed.
			if (this._mail != null)
			{
				MonoSingleton<GameController>.Instance.ClaimMail(this._mail, true);
			}
		}

		public override bool ReadXml(XmlReader subtree, Assets.Scripts.Quests.Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			string a = string.Empty;
			string value = string.Empty;
			try
			{
				subtree.MoveToContent();
				// Each element's text is read by stepping once past its start tag, and unknown
				// element names are ignored. Convert.ToBoolean accepts "true" or "False" but
				// throws on "1". That exception is caught, the element name and value are logged,
				// and ReadXml returns false.
				while (subtree.Read())
				{
					if (subtree.NodeType == XmlNodeType.Element)
					{
						a = subtree.Name;
						subtree.Read();
						value = subtree.Value;
						if (a == null)
						{
							continue;
						}
						if (a == "mailid")
						{
							this.mailId = value;
							continue;
						}
						if (a == "instantdisplay")
						{
							this.instantDisplay = Convert.ToBoolean(value);
							continue;
						}
						if (a == "donotwaitforfinish")
						{
							this.DoNotWaitForFinish = Convert.ToBoolean(value);
							continue;
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.Message);
				Debug.LogErrorFormat("{0} {1}", new object[]
				{
					a,
					value
				});
			}
			return false;
		}
	}
}
