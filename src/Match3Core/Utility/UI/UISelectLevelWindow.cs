/*
 * Level picker for match-3 levels. Opening starts a coroutine that waits for the level loader to
 * exist and removes old buttons except the template. It then creates LevelsCount buttons labelled
 * from 0 upward, each wired to StartLevel with its own index. StartLevel loads that level, shows
 * the field and closes the window.
 */
using System.Collections;
using Match3Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISelectLevelWindow : UIBaseWindow
{
    public int LevelsCount;
    public GameObject LevelButtonTemplate;
    public Transform ChildsContainer;

    public override void OpenWindow()
    {
        StartCoroutine(WaitToLevelLoaderInit());
        base.OpenWindow();
    }

    IEnumerator WaitToLevelLoaderInit()
    {
        // Yields once per frame until the loader exists.
        while (!LevelLoadController.HasInstance)
            yield return 0;
        
        foreach (Transform child in ChildsContainer)
            if (child.gameObject != LevelButtonTemplate)
                Destroy(child.gameObject);

        for (int i = 0; i < LevelsCount; i++)
        {
            var item = Instantiate(LevelButtonTemplate);
            item.transform.parent = ChildsContainer;
            item.GetComponent<Button>().onClick.AddListener(GetAction(i));
            item.GetComponentInChildren<TMPro.TMP_Text>().text = i.ToString();
        }
    }

    /// <summary>
    /// Passing i through this parameter gives each button its own copy. A lambda over the shared
    /// loop variable would see its final value, LevelsCount, on every button.
    /// </summary>
    UnityAction GetAction(int levelNum)
    {
        return () => { StartLevel(levelNum); };
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void StartLevel(int levelNum)
    {
        LevelLoadController.LoadLevel(levelNum);
        MonoSingleton<FieldCamera>.Instance.ShowField();
        CloseWindow();
    }
}
