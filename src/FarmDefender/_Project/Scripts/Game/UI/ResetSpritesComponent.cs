using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResetSpritesComponent : MonoBehaviour
{
    
    [ContextMenu("ResetSprites")]
    public void ResetSprites()
    {
        SpriteRenderer[] objectsToFix = gameObject.GetComponentsInChildren<SpriteRenderer>(true);

        List<Object> atlassedSprites = new List<Object>();
        string[] spritePaths = Directory.GetFiles("Assets/_Visual/Locations/PackedSprites", "*.png");
#if UNITY_EDITOR
        foreach (var spritePath in spritePaths)
            atlassedSprites.AddRange(UnityEditor.AssetDatabase.LoadAllAssetRepresentationsAtPath(spritePath.Replace('\\', '/')));
#endif

        for (int i = 0; i < objectsToFix.Length; ++i)
        {
            var renderer = objectsToFix[i];
            var found = false;
            for (int j = 0; j < atlassedSprites.Count; ++j)
            {
                var actualSprite = atlassedSprites[j];
                if (!actualSprite)
                    Debug.Log(actualSprite);
                if (!renderer.sprite)
                    Debug.Log(renderer);
                if (actualSprite.name.Contains(renderer.sprite.name))
                {
                    renderer.sprite = (Sprite)actualSprite;
                    found = true;
                }
            }
            if (!found)
                Debug.Log(renderer.name);
        }
    }
}
