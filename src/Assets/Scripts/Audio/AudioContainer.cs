/*
 * Asset holding AudioData entries. An entry is found by clipName (the first match, or null when
 * absent) or picked at random.
 */
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

[CreateAssetMenu(menuName="AudioContainer")]
public class AudioContainer : ScriptableObject
{
	public AudioData[] audio;
	public AudioData GetAudioData(string name)
	{		
		return audio.FirstOrDefault(e => (e.clipName == name));
	}
	public AudioData GetRandomAudioData()
	{
		return audio [Random.Range (0, audio.Length)];
	}
}
