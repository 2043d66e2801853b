/*
 * Indexes products by key for lookup and keeps a separate list of the products whose type is
 * BankProduct. AddProduct is the only way in. Lookups return null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

public class IAPProductsStorage
{
    private Dictionary<string, IAPProduct> _dict = new Dictionary<string, IAPProduct>();
    private List<IAPProduct> _bankProducts = new List<IAPProduct>();

    public void AddProduct(IAPProduct iapProduct)
    {
        // If the key is already in the dictionary, the first product stored under it is kept and
        // the new one is not added to the dictionary.
        AddNewProductItem(iapProduct);

        if (iapProduct.Type == IAPProductType.BankProduct)
        {
            // The bank check does not depend on the dictionary result, so a BankProduct with a
            // repeated key is still appended to this list.
            _bankProducts.Add(iapProduct);
        }
    }

    public IAPProduct GetItemByProductKey(string productKey)
    {
        if (_dict.ContainsKey(productKey))
        {
            return _dict[productKey];
        }

        return null;
    }

    public List<IAPProduct> GetBankProducts()
    {
        // Returns the internal list itself, so any change a caller makes shows up in the storage.
        return _bankProducts;
    }

    public IEnumerable<IAPProduct> GetProducts()
    {
        return _dict.Values;
    }

    private void AddNewProductItem(IAPProduct iapProduct)
    {
        string key = iapProduct.Key;

        if (!_dict.ContainsKey(key))
        {
            _dict.Add(key, iapProduct);
        }
    }

    public FBProduct GetFbProductByFBKey(string fbKey)
    {
        // Scans all values, keeps only FBProduct instances, and returns the first whose FBKey
        // equals fbKey under string.Compare, or null if none does.
        return _dict.Values.Where(x => x is FBProduct).FirstOrDefault(x => string.Compare((x as FBProduct).FBKey, fbKey) == 0) as FBProduct;
    }
}
