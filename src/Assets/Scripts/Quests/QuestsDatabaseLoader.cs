namespace Assets.Scripts.Quests
{
    public static class QuestsDatabaseLoader
    {
        // The quests database of the settings bundle (Assets/SettingsBundles/QuestsDatabase.asset).
        public static QuestsDatabase GetQuestsDatabase(this AssetBundlesLoader loader)
        {
            return loader.GetQuestsDatabase(null, "QuestsDatabase");
        }
    }
}
