/// <summary>
/// Holds one StoreProductData in a public field.
/// </summary>
public class ProductItem
{
    public StoreProductData LocalProductData;
}
