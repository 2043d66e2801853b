namespace Assets.Scripts.UI.ResourceManagement
{
    // Callers that name the resource manager by this namespace reach the game's one ResourceManager.
    public static class ResourceManager
    {
        public static T GetAssetByReference<T>(string reference) where T : UnityEngine.Object
        {
            return global::ResourceManager.GetAssetByReference<T>(reference);
        }
    }
}
