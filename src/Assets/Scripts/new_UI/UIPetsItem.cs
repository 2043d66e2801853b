/*
 * One pet entry in a shop list. Its apply button asks the parent container to activate it and
 * deactivate the rest by name. Each status shows the status object whose index equals the enum
 * value, and the pet shop object only while applied.
 */
using UnityEngine;

public class UIPetsItem : MonoBehaviour
{
    public UIPetsContainer parentContainer;
    public GameObject petShop;

    public GameObject[] uiStatuses;

    /// <summary>
    /// Values match uiStatuses indices: 0 is available and 1 is applied.
    /// </summary>
    private enum Status
    {
        available,
        applied,
    }

    public void OnApplyButtonClick()
    {
        parentContainer.UpdateContainer(this);
    }

    private void SetStatus(Status status)
    {
        for (int i = 0; i < uiStatuses.Length; i++)
        {
            // Status objects at indices past the enum values are always hidden.
            uiStatuses[i].SetActive((Status)i == status);
        }
    }

    public void Activate()
    {
        SetStatus(Status.applied);
        petShop.SetActive(true);
    }

    public void Deactivate()
    {
        SetStatus(Status.available);
        petShop.SetActive(false);
    }
}
