using UnityEngine;

/// <summary>
/// Holds the app version as a compile-time constant and carries no instance state.
/// </summary>
public class App : MonoBehaviour
{
  /// <summary>
  /// Версия приложения
  /// </summary>
  public const string Version = "1.0.0";
}
