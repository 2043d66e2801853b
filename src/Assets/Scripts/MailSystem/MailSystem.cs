/*
 * Loads every mail definition from the mails settings XML when constructed and serves them by id.
 * Each mail element's name attribute keys a Mail that parses its own subtree. A repeated name is
 * parsed again into the same Mail, replacing its attributes and rewards. An unknown id returns
 * null.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

public class MailSystem {
	private Dictionary<string, Mail> _mails = new Dictionary<string, Mail>();

	public MailSystem() {
		Init();
	}

	private void Init() {
		ReadXml();
	}

	public Mail GetMailById(string id) {
		return _mails.ContainsKey(id) ? _mails[id] : null;
	}

	private bool ReadXml() {
		TextAsset textAssetObject = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null,"mails");
		if (!textAssetObject) {
			if (ResourceManager.GetGeneralSettings().DebugMode)
				Debug.Log("Problem loading XML");
			return false;
		}

		var memStream = new MemoryStream(textAssetObject.bytes);
		var reader = XmlReader.Create(memStream);
		reader.MoveToContent();

		while (reader.ReadToFollowing("mail")) {
			if (reader.NodeType == XmlNodeType.Element) {
				var mailId = reader.GetAttribute("name");
				if (!_mails.ContainsKey(mailId)) {
					_mails.Add(mailId, new Mail(mailId));
				}

				_mails[mailId].ReadXml(reader.ReadSubtree());
			}
		}
		return true;
	}
}
