/*
 * Lazily created singleton canvas, built from the "BlastCanvas" resource, that owns the field
 * camera. It instantiates the camera prefab when no FieldCamera singleton exists, keeps the camera
 * across scene loads and renders through it. It shows or hides the camera as the canvas is enabled
 * or disabled, and destroys it with itself. Disabling also closes each open window whose prefab
 * the attached UIScenePreloader lists.
 */
using Match3Engine;
using UnityEngine;

public class BlastCanvas : MonoSingleton<BlastCanvas>
{
  public static BlastCanvas Instance
  {
    get
    {
      return MonoSingleton<BlastCanvas>.HasInstance ? MonoSingleton<BlastCanvas>._instance : MonoSingleton<BlastCanvas>.CreateInstance(true, ResourceManager.GetResource<GameObject>("Canvas", "BlastCanvas"));
    }
  }

  [SerializeField]
  private FieldCamera _fieldCameraPrefab;

  public Canvas Canvas { get; private set; }

  public FieldCamera FieldCamera
  {
    get
    {
      if (!MonoSingleton<FieldCamera>.HasInstance)
      {
        Instantiate(_fieldCameraPrefab);
        // Checked again in case the instantiated prefab did not register a FieldCamera singleton.
        if (MonoSingleton<FieldCamera>.HasInstance)
        {
          DontDestroyOnLoad(MonoSingleton<FieldCamera>.Instance.gameObject);
        }
      }
      return MonoSingleton<FieldCamera>.Instance;
    }
  }

  protected override void Init()
  {
    Canvas = GetComponent<Canvas>();
    Canvas.worldCamera = FieldCamera.camera;
  }

  private void OnEnable()
  {
    FieldCamera.gameObject.SetActive(true);
  }

  private void OnDisable()
  {
    FieldCamera.gameObject.SetActive(false);

    foreach (var windowPrefab in GetComponent<UIScenePreloader>().preloadPrefabs)
    {
      var window = UIMainController.Instance.GetWindow<UIBaseWindow>(windowPrefab.nameId);

      if (window != null)
      {
        window.CloseWindow();
      }
    }
  }

  private void OnDestroy()
  {
    if (MonoSingleton<FieldCamera>.HasInstance)
    {
      Destroy(MonoSingleton<FieldCamera>.Instance.gameObject);
    }
  }
}
