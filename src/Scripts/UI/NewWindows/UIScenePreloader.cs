/*
 * On Start, instantiates under the windows root each listed window prefab that UIMainController
 * cannot yet find by its nameId.
 */
using UnityEngine;

public class UIScenePreloader : MonoBehaviour
{
    public UIBaseWindow[] preloadPrefabs;

    private void Start()
    {
        foreach (UIBaseWindow prefab in preloadPrefabs)
        {
            if (!UIMainController.Instance.HasWindow(prefab.nameId))
            {
                UIMainController.Instance.LoadWindowByPrefab(prefab, true);
            }
        }
    }
}
