/*
 * Speech bubble that follows a character on the map and sizes itself to its text. Show targets the
 * character, sets a width rule and shows the companion spots element. Each LateUpdate compares the
 * bubble's position with the target's screen point to decide whether the spots are shown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIDialogueBubble : UIMapAttachedElement
{
    public TMP_Text dialogueTextElement;
    public UIDialogueBubbleCharacterPoints bubbleSpots;
    public float distToSpots = 1f;

    private Transform _characterTransform;

    public void Show(CharacterSystem.BaseCharacter baseCharacterController, string text)
    {
        _characterTransform = baseCharacterController.transform;
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);
        var layoutElement = dialogueTextElement.GetComponent<LayoutElement>();
        dialogueTextElement.text = text;
        // Text longer than 22 characters is wrapped at a fixed width of 400; shorter text gets -1,
        // which makes the LayoutElement ignore the preferred width so the bubble fits its text.
        if (text.Length > 22)
        {
            layoutElement.preferredWidth = 400;
        }
        else
        {
            layoutElement.preferredWidth = -1;
        }
        bubbleSpots.Show(baseCharacterController);
        gameObject.SetActive(true);
    }

    [ContextMenu("Run")]
    public void TestBubble()
    {
        if (dialogueTextElement.text.Length > 20)
        {
            dialogueTextElement.GetComponent<LayoutElement>().preferredWidth = 300;
        }
        else
        {
            dialogueTextElement.GetComponent<LayoutElement>().preferredWidth = 0;
        }
    }

    public void Hide()
    {
        _characterTransform = null;
        bubbleSpots.Hide();
        gameObject.SetActive(false);
    }

    public override void LateUpdate()
    {
        // Before a camera controller exists there is no camera to project through, so positioning
        // is skipped.
        if (CameraController.Instance == null)
            return;
        
        base.LateUpdate();
        var rectp = transform as RectTransform;
        // Squared distances avoid a square root: an offset of (3, 4) gives 25, which is above 1
        // for the default distToSpots of 1, so the spots are hidden.
        Vector3 screenPoint = CameraController.Instance.MainCamera.WorldToScreenPoint(GetMapPosition());
        float distSqrt = (rectp.position - screenPoint).sqrMagnitude;
        if (distSqrt > distToSpots * distToSpots)
        {
            bubbleSpots.EnableSpots(false);
        }
        else
        {
            bubbleSpots.EnableSpots(true);
        }
    }
}
