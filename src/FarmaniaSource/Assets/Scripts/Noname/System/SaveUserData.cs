using System;
using UnityEngine;

// The player's whole save: one block per part of the game, written locally and uploaded to the game server.
[Serializable]
public class SaveUserData
{
    // The device that wrote the save last.
    public string deviceUniqueId;
    public UserData userData = new UserData();
    public ProgressData progressData = new ProgressData();
    public QuestData questData = new QuestData();
    public CharacterData characterData = new CharacterData();
    public BuildingData buildingData = new BuildingData();
    public JournalData journalData = new JournalData();
    public BusinessData businessData = new BusinessData();
    public SafesData safesData = new SafesData();
    public AdvertisementData advertisementData = new AdvertisementData();
    public ShopData shopData = new ShopData();
    public IAPData iapData = new IAPData();
    public ABTestData abData = new ABTestData();

    public SaveUserData()
    {
        deviceUniqueId = SystemInfo.deviceUniqueIdentifier;
    }

    // Reads the game's current state into the blocks; the save is now this device's.
    public void Update()
    {
        deviceUniqueId = SystemInfo.deviceUniqueIdentifier;
        userData.Update();
        progressData.Update();
        questData.Update();
        characterData.Update();
        buildingData.Update();
        journalData.Update();
        businessData.Update();
        safesData.Update();
        advertisementData.Update();
        shopData.Update();
    }

    // Puts the saved state back into the game; the characters are spawned too when withCharacters is set.
    public void Apply(bool withCharacters)
    {
        userData.Apply();
        progressData.Apply();
        questData.Apply();
        buildingData.Apply();
        journalData.Apply();
        safesData.Apply();
        advertisementData.Apply();
        if (withCharacters)
        {
            characterData.Apply();
        }
    }
}
