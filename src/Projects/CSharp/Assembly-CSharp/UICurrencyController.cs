using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Core;

public class UICurrencyController : MonoBehaviour 
{
    public bool isGenerated;
    public UICurrencyItem templateItem;
    public UIGameWindow gameUI;

    public Dictionary<int, UICurrencyItem> items = new Dictionary<int, UICurrencyItem>();
    public List<UICurrencyItem> preGeneratedItems = new List<UICurrencyItem>();
 
    public void GenerateCurrency()
    {
        if (isGenerated) {
            return;
        }
        
        List<ProgressData.CurrencyData> currencys = MonoSingleton<StorageController>.Instance.Progress.Currencys;
        foreach (var item in currencys)
        {
            if (preGeneratedItems.Count > 0)
            {
                UICurrencyItem preGenItem = preGeneratedItems.Find(x => x.type == item.type);
                if (preGenItem != null)
                {
                    items.Add((int)item.type, preGenItem);
                    preGenItem.SetImage(preGenItem.type);
                    continue;
                }
            }
            UICurrencyItem itemInstance = this.InstantiateClone(templateItem);
            items.Add((int)item.type, itemInstance);
            itemInstance.type = item.type;
            itemInstance.SetImage(item.type);
        }

        isGenerated = true;
    }

    public void GenerateCurrency(UIGameWindow gameUI)
    {
        if (isGenerated) 
        {
            return;
        }
        
        List<ProgressData.CurrencyData> currencys = MonoSingleton<StorageController>.Instance.Progress.Currencys;
        foreach (var item in currencys)
        {
            if (preGeneratedItems.Count > 0)
            {
                if (item.type > SoftCurrencyType.Coins)
                {
                    continue;
                }
                
                UICurrencyItem preGenItem = preGeneratedItems.Find(x => x.type == item.type);
                if (preGenItem != null)
                {
                    items.Add((int)item.type, preGenItem);
                    preGenItem.SetImage(preGenItem.type);
                    continue;
                }
            }

            UICurrencyItem newItem = this.InstantiateClone(templateItem);
            items.Add((int)item.type, newItem);
            newItem.type = item.type;
            newItem.SetImage(item.type);
            newItem.SetButtonAction(delegate { gameUI.OnCurrencyButtonClick(newItem.type); });
        }

        isGenerated = true;

        GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
    }

    private void OnDisable()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            GameController.Instance.OnCurrencyChanged -= OnCurrencyChanged;
        }
    }

    private void OnEnable()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            GameController.Instance.OnCurrencyChanged += OnCurrencyChanged;
        }
        UpdateCurrencyItems();
    }

    public void UpdateCurrencyItems()
    {
        foreach (var item in items)
        {
            OnCurrencyChanged(item.Value.type, new ValueChangedArgs<int>()
            {
                Old = GameController.Instance.GetCurrency(item.Value.type),
                New = GameController.Instance.GetCurrency(item.Value.type)
            });
        }
    }

    public void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
    {
        var item = GetCurrencyItem(type);
        item.SetText(value.New.ToString());
    }

    public UICurrencyItem GetCurrencyItem(SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        return items[(int)type];
    }
}
