using UnityEngine;

// Settings asset of the analytics services, loaded by ResourceManager.GetAnalyticsSettings (nothing reads a field of it).
public class AnalyticsSettings : ScriptableObject
{
}
