using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
using Assets.Scripts.Editor.Utility;
using System;
#endif

[System.Serializable]
public class SpritesInAtlasesLinksSettings : ScriptableObject
{
    [SerializeField] private List<Texture> _atlases;

    [Space(5), Header("Sprites:"), SerializeField] private StrSpriteIDDict _atlasSpritesDict;
    [SerializeField] private List<Sprite> _allSprites;
    public bool TryGetSprite(string spriteName, out Sprite spr)
    {
        int index;
        if (_atlasSpritesDict.TryGetValue(spriteName, out index) &&
            index < _allSprites.Count)
        {
            spr = _allSprites[index];
            return true;
        }
        else
        {
            spr = null; // а что еще можно тут задать в null состоянии...
            return false;
        }
    }

    /// <summary>
    /// Если точно уверен, что спрайт есть.
    /// Иначе - TryGetSprite
    /// </summary>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public Sprite GetSprite(string spriteName)
    {
        return _allSprites[_atlasSpritesDict[spriteName]];
    }


    /// <summary>
    /// Сомнительное, но ок. Бывает нужно перебирать все спрайты
    /// </summary>
    /// <param name="spriteName"></param>
    /// <returns></returns>
    public Sprite GetSprite(int index)
    {
        return _allSprites[index];
    }

    #region EditorFunctions addingSprites
    public void AddSprite(string spriteName, Sprite sprite)
    {
        if(_atlasSpritesDict == null){
            _atlasSpritesDict = new StrSpriteIDDict();
        }
        if(_allSprites == null){
            _allSprites = new List<Sprite>();
        }
        int indexOfSprite = 0;
        if (!_allSprites.Contains(sprite))
        {
            indexOfSprite = _allSprites.Count;
            _allSprites.Add(sprite);
        }
        else
        {
            indexOfSprite = _allSprites.IndexOf(sprite);
        }
        if (!_atlasSpritesDict.ContainsKey(spriteName))
        {
            _atlasSpritesDict.Add(spriteName, indexOfSprite);
            if(ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Sprie added: "+' '+spriteName);
        }
        else
        {
            Debug.Log(string.Format("Sprite with same name: {0}", spriteName), sprite);
            Debug.Log(string.Format("Sprite with same name: {0}", spriteName), _allSprites[_atlasSpritesDict[spriteName]]);
        }
    }
    #endregion
}

[System.Serializable]
public class StrSpriteIDDict : KVPList<string, int> { }
