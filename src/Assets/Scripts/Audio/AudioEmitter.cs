/*
 * Component that plays a UI sound through AudioManager. The Custom type uses the named container
 * and clip; any other type maps to a default UI sound.
 */
using UnityEngine;


public class AudioEmitter : MonoBehaviour
{
    public AudioClipType clipType;
    public string customClipContainerName;
    public string customClipName;

    protected virtual void Awake()
    {
        
    }

    public void PlayUISound()
    {
        if (!AudioManager.HasInstance) return;

        if (clipType == AudioClipType.Custom)
        {
            AudioManager.Instance.PlayACSound(customClipContainerName, customClipName);
        }
        else
        {
            AudioManager.Instance.PlayDefaultUISound(clipType);
        }
    }
}
