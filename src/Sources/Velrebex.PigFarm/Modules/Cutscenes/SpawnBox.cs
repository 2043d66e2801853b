/*
 * Plays the first Animation found on this object or its children, waits openDuration scaled
 * seconds, raises OnComplete and destroys its own object. Handlers must subscribe before that wait
 * ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class SpawnBox : MonoBehaviour
{
    public float openDuration = 1f;

    public event Action OnComplete;

    private IEnumerator Start()
    {
        var anim = GetComponentInChildren<Animation>();
        if (anim != null)
        {
            anim.Play();
        }
        yield return new WaitForSeconds(openDuration);
        if (OnComplete != null)
        {
            OnComplete();
        }
        Destroy(gameObject);
    }
}
