/*
 * Base of every business. It holds the name, prefab, level, price, placement type and purchase
 * state, and handles buying and removing. Build moves an item to Built and charges its price only
 * while it is still unpaid; Remove returns it to AvailableFree so that it can be rebuilt for free.
 * Subclasses decide when an item is Ready, what its cloud text shows and what Action pays.
 */
using Assets.Scripts.Core;
using UnityEngine;

namespace Business
{
    public abstract class BusinessItem
    {
        public enum BuildType
        {
            Big,
            Small
        }

        public enum State
        {
            Locked,
            Available,
            AvailableFree,
            Built
        }

        public enum Type
        {
            Food,
            Fun,
            Store,
				
        }
        
        public string name;

        public GameObject businessBuildingPrefab;
        public BusinessBuilding businessBuilding;

        public int maxLvl;
        public int level;
        public Sprite storeIcon;

        public int price;
        public BuildType buildType;
        public Type type;
        /// <summary>
        /// Unlock sets Available, which still has to be paid; Build sets Built, and Remove sets
        /// AvailableFree, which is already paid.
        /// </summary>
        public State state;
        public SoftCurrencyType currencyType;

        /// <summary>
        /// Id of the zone the building stands on, written by BusinessBuilding.SetBuildZone.
        /// </summary>
        public int buildZoneID;

        public bool activeCloud;

        
        public virtual void Action()
        {
            MonoSingleton<AnalyticsController>.Instance.TrackBusinessAction(name);
        }

        public virtual void CloudAction()
        {
            MonoSingleton<AnalyticsController>.Instance.TrackBusinessAction(name);
        }

        public virtual void OnBuildAction()
        {
        }

        public abstract bool Ready();

        public abstract string GetCloudInfo();


        /// <summary>
        /// Loads the prefab named after the item, so name must be set before this call.
        /// </summary>
        public void InitPrefab()
        {
            businessBuildingPrefab = MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>(
                "commonresources", "Business/BusinessPrefabs", name, "prefab");
        }

        public bool Build()
        {
            // An item that was already paid for builds again without a charge and records only the
            // build event.
            if (IsBought())
            {
                state = State.Built;
                OnBuildAction();
                MonoSingleton<AnalyticsController>.Instance.TrackBusinessBuild(name);
                return true;
            }

            // If the payment fails, the state stays unchanged and false is returned.
            if (MonoSingleton<GameController>.Instance.TrySubstractCurrency(price, currencyType))
            {
                state = State.Built;
                OnBuildAction();
                MonoSingleton<AnalyticsController>.Instance.TrackBusinessBuy(name);
                MonoSingleton<AnalyticsController>.Instance.TrackBusinessBuild(name);
                return true;
            }

            return false;
        }

        public void Remove()
        {
            state = State.AvailableFree;
            if (businessBuilding.buildingObject != null)
            {
                GameObject.Destroy(businessBuilding.buildingObject.gameObject);
            }
        }

        public bool IsBought()
        {
            if (state == State.Built || state == State.AvailableFree)
            {
                return true;
            }

            return false;
        }

        public void Unlock()
        {
            state = State.Available;
        }
    }
}
