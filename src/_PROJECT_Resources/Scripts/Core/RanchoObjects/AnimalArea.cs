/*
 * On a pointer click, refreshes this area's data by key from GameController's
 * AnimalAreaController, then opens the "AnimalArea" window pointed at this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimalArea : MonoBehaviour,IPointerClickHandler
{
    public string key;
    public AnimalAreaData data;

    public void OnPointerClick(PointerEventData eventData)
    {
        // For an unknown key, TryGetData sets data to null, and the window still opens.
        MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(key, out data);
        UIAnimalAreaWindow window = UIMainController.Instance.GetWindow<UIAnimalAreaWindow>("AnimalArea");
        window.AnimalArea = this;
        window.OpenWindow();
    }
}
