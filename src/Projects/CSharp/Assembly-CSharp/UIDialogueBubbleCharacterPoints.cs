/*
 * Element attached to a character on the map that holds the dialogue spots and toggles them on
 * request.
 */
using UnityEngine;

public class UIDialogueBubbleCharacterPoints : UIMapAttachedElement
{
    public GameObject Spots;

    private Transform _character;

    public void Show(CharacterSystem.BaseCharacter baseCharacterController)
    {
        _character = baseCharacterController.transform;
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);
        gameObject.SetActive(true);
    }

    [ContextMenu("Run")]
    public void TestBubble()
    {
    }

    public void Hide()
    {
        _character = null;
        gameObject.SetActive(false);
    }

    public void EnableSpots(bool value)
    {
        // Skips the call when there are no spots or they already match; activeInHierarchy is also
        // false under an inactive parent, so a request to hide does nothing then.
        if (Spots == null || Spots.activeInHierarchy == value)
        {
            return;
        }

        Spots.SetActive(value);
    }
}
