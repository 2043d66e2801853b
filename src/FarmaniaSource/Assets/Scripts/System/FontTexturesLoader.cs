using UnityEngine;

// The asset that holds the font textures, loaded by ResourceManager.GetFontTextureLoader (nothing reads a field of it).
public class FontTexturesLoader : ScriptableObject
{
}
