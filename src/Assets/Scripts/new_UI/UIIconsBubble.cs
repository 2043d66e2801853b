/*
 * Shows a bubble of icons above a character on the map. Show points the inherited map tracking at
 * the character's transform with its dialogue offset, fills the icon slots from a key string and
 * shows the character point spots. Each LateUpdate first repositions the bubble through the base
 * class, then switches the spots off while the bubble sits farther than distToSpots from the
 * character's projected screen point. Hide clears the spots, deactivates the object and moves it
 * off screen.
 */
using CharacterSystem;
using UnityEngine;
using UnityEngine.UI;

public class UIIconsBubble : UIMapAttachedElement
{
    public Image[] icons;
    public UIDialogueBubbleCharacterPoints bubbleSpots;
    /// <summary>
    /// Distance limit in the same units as the bubble's position compared with the screen point; it
    /// is compared squared.
    /// </summary>
    public float distToSpots = 1;

    private Transform _characterTransform;

    public void Show(BaseCharacter baseCharacterController, string iconsKey)
    {
        _characterTransform = baseCharacterController.transform;
        SetTarget(baseCharacterController.transform, baseCharacterController.dialogueOffset);

        SetIcons(iconsKey);
        bubbleSpots.Show(baseCharacterController);

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _characterTransform = null;
        bubbleSpots.Hide();

        gameObject.SetActive(false);
        // Parks the bubble at (-1000, -1000) so it sits off screen until the next Show.
        transform.position = new Vector3(-1000, -1000);
    }

    public override void LateUpdate()
    {
        // Skips both the repositioning and the spot check until a camera controller exists.
        if (CameraController.Instance == null)
            return;
        
        base.LateUpdate();

        var rT = transform as RectTransform;
        var camPos = CameraController.Instance.MainCamera.WorldToScreenPoint(GetMapPosition());
        // The squared distance avoids a square root; with distToSpots 1, an offset of 3 gives 9 >
        // 1, so the spots turn off.
        var distSqr = (rT.position - camPos).sqrMagnitude;

        if (distSqr > distToSpots * distToSpots)
        {
            bubbleSpots.EnableSpots(false);
        }
        else
        {
            bubbleSpots.EnableSpots(true);
        }
    }

    /// <summary>
    /// Splits the key on punctuation and spaces and drops empty parts, so "heart, coin" yields two
    /// sprite names. Every slot is cleared first. Slot i is shown only when a sprite named by part
    /// i loads from the common bundle. Names beyond the slot count are ignored.
    /// </summary>
    public void SetIcons(string key)
    {
        var delimeters = new string[] { ",", ".", "!", "?", ";", ":", " " };
        var split = key.Split(delimeters, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].sprite = null;
            icons[i].gameObject.SetActive(false);

            if (i < split.Length)
            {
                var spr = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<Sprite>("commonresources", "UI/BubbleIcons", split[i], "png");
                if (spr)
                {
                    icons[i].sprite = spr;
                    icons[i].gameObject.SetActive(true);
                }
            }
        }
    }

}
