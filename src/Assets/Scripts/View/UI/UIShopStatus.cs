/*
 * Is one status panel of a shop item view: SetStatus shows it and records the status, and Disable
 * hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using Shop;

public class UIShopStatus : MonoBehaviour
{
    public Transform position;
	public Status status;
	public Image back;
	Transform icon;

    public void SetStatus(Status status, Transform icon)
    {
        gameObject.SetActive(true);
		this.status = status;
    }

	public void Disable()
	{
		gameObject.SetActive(false);
	}

    void OnDisable()
    {
    }
}
