/*
 * Applies one pet: items whose GameObject name matches the given item are activated and all others
 * are deactivated.
 */
using UnityEngine;

public class UIPetsContainer : MonoBehaviour
{
    public UIPetsItem[] pets;

    public void UpdateContainer(UIPetsItem pet)
    {
        for (int i = 0; i < pets.Length; i++)
        {
            var item = pets[i];
            if (item.name == pet.name)
            {
                item.Activate();
            }
            else
            {
                item.Deactivate();
            }
        }
    }

}
