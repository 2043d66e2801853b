/*
 * Asset holding the ordered safe packs: lookups by Id return the first match, or null and -1 when
 * none matches, and GetPackByNum returns null for any index outside the list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "SafesSettings")]
public class SafesSettings : ScriptableObject
{
    public List<SafesController.SafePackSettings> SafeSettingsPacks;

    public SafesController.SafePackSettings GetPackById(string id)
    {
        return SafeSettingsPacks.Find(x => x.Id == id);
    }

    public SafesController.SafePackSettings GetPackByNum(int num)
    {
        return (num >= 0 && (SafeSettingsPacks.Count > num)) ? SafeSettingsPacks[num] : null;
    }

    public int GetPackNumById(string id)
    {
        return SafeSettingsPacks.FindIndex(x => x.Id == id);
    }
}
