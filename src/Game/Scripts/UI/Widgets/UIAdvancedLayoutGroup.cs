/*
 * Refreshes the object by switching it off and on, which fires its disable and enable callbacks.
 */
using UnityEngine;

public class UIAdvancedLayoutGroup : MonoBehaviour 
{
	public void RebuildLayout()
	{
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
}
