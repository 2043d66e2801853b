/*
 * Button handler that opens the popup registered as "InvitePopup" with an empty callback.
 */
using UnityEngine;

public class UIInviteFriendJournalElement : MonoBehaviour
{
	public void OnButtonInviteClick()
	{
		UIMainController.Instance.GetWindow<UIInvitePopup>("InvitePopup").OpenPopup(delegate
		{
		});
	}
}
