/*
 * Advertisement configuration asset: an icon resolved by reference, a fixed advertisement source,
 * and per-play-type reward entries that carry a display time.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(AdvertisementSettings), menuName = "Settings/Advertisement Settings")]
public class AdvertisementSettings : ScriptableObject
{
	[System.Serializable]
	public struct AdvertisementSettingsItem
	{
		public RewardType type;
		public int value;
		public int time;
	}
	
	public string iconReference;
	/// <summary>
	/// Resolved through ResourceManager on every access, not cached.
	/// </summary>
	public Sprite icon => ResourceManager.GetAssetByReference<Sprite>(iconReference);

	public AdvertisementSource Source => AdvertisementSource.Supersonic ;
	
	
	public List<AdvertisementSettingsItem> advertisementSettings = new List<AdvertisementSettingsItem>();


	public int GetTime(PlayType type)
	{
		// The list is indexed by the integer value of PlayType, so entry order must follow that
		// enum. A value past the end yields 0; for example, index 2 with two entries returns 0.
		return advertisementSettings.Count > (int)type ? advertisementSettings[(int)type].time : 0;
	}
}
