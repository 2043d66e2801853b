using System;
using UnityEngine;
using Object = System.Object;

/// <summary>
/// Holds no state or behaviour, and both Unity callbacks are empty.
/// </summary>
public class DictionaryDataMemberInfo : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
