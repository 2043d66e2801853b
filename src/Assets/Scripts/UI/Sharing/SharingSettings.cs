/*
 * Asset listing share texts for each sharing type, plus an FUE name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName="Settings/Sharing/SharingSettings")]
public class SharingSettings : ScriptableObject
{
    public string fueName = "sharing_fue";
    public List<SharingItem> items = new List<SharingItem>();

    public SharingItem GetItem(SharingManager.SharingType type)
    {
        // Returns the first item of that type, or null when none is configured.
        SharingItem item = items.Find(x => x.type == type);
        return item;
    }

}

/// <summary>
/// The title, subject, body and image path used for one sharing type.
/// </summary>
[System.Serializable]
public class SharingItem
{
    public SharingManager.SharingType type;
    public string title;
    public string subject;
    public string body;
    public string imagePath;
}
