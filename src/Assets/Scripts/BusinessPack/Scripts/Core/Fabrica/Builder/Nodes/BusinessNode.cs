/*
 * Base of the settings-asset nodes; it holds the fields shared by every business, and each
 * subclass overrides GetBuilding to create and initialize its kind of item.
 */
using Assets.Scripts.Cutscene;

namespace Business
{
    public abstract class BusinessNode : Node
    {
        public string businessName;
        public int maxLvl;
        public int level;

        public int price;
        public SoftCurrencyType currencyType = SoftCurrencyType.Coins;

        public BusinessItem.BuildType buildType;
        public BusinessItem.Type type;
        public BusinessItem.State state;


        public abstract BusinessItem GetBuilding();
    }
}
