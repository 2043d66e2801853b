/*
 * Bank product list filled once: the first UpdateContainer adds every available product key by
 * key, and later calls do nothing.
 */
using System;

public class UIProductsContainer : UIContainer<UIProduct, IAPProduct>
{
    private bool _initialized;

    protected override string GetKey(IAPProduct origin)
    {
        return origin.Key;
    }

    public void UpdateContainer()
    {
        if (!_initialized)
        {
            var list = IapController.Instance.GetAvaliableProducts();
            foreach (var product in list)
            {
                try
                {
                    Add(product);
                }
                catch (Exception e)
                {
                    // A product that fails to add is logged and skipped, so the others still
                    // appear.
                    UnityEngine.Debug.LogException(e);
                }
            }

            _initialized = true;
        }
    }
}
