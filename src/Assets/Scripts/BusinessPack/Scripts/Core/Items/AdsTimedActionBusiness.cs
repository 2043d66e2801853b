/*
 * Business item whose action shows an on-scene advertisement. It counts as ready once built and
 * once the ad manager is ready by time, and acting on it restarts the timer and hides the banners.
 * Ready also finds the banner lazily, so Action and GetCloudInfo call it before using
 * randomObject.
 */
using UnityEngine;

namespace Business
{

    public class AdsTimedActionBusiness : TimedActionBusiness
    {
		RandomGameObject randomObject;

		public override void Init(string name, int[] time, int maxLvl, int price, BusinessItem.BuildType buildType,
			BusinessItem.State state, SoftCurrencyType currencyType, BusinessItem.Type type)
		{
			this.name = name;
			this.price = price;
			this.maxLvl = maxLvl;
			this.time = time;
			this.buildType = buildType;
			this.state = state;
			this.currencyType = currencyType;
			this.type = type;

			// Ad settings, when present, override the store icon and the first entry of time. The
			// array belongs to the caller, so the caller sees the change.
			if(MonoSingleton<AdvertisementManager>.HasInstance && MonoSingleton<AdvertisementManager>.Instance.settings != null){
				storeIcon = MonoSingleton<AdvertisementManager>.Instance.settings.icon;
				this.time[0] = MonoSingleton<AdvertisementManager>.Instance.settings.GetTime(PlayType.OnScene);
			}

			InitPrefab();
		}

		public override void Action()
		{
			if (Ready())
			{
				MonoSingleton<AdvertisementManager>.Instance.Show(PlayType.OnScene);
				startTime = DateTimeUtils.GetCurrentTime(true);
				randomObject.HideAll();
				activeCloud = false;
			}

			// The base action runs whether or not an ad was shown.
			base.Action();
		}

		void FindBanner(){
			if(!randomObject)
				randomObject = businessBuilding.GetComponentInChildren<RandomGameObject>();
		}

		public override bool Ready()
		{
			if (state == BusinessItem.State.Built && MonoSingleton<AdvertisementManager>.Instance.IsReady && MonoSingleton<AdvertisementManager>.Instance.IsReadyByTime(PlayType.OnScene))
			{
				FindBanner();
				return true;
			}

			return false;
		}

		public override string GetCloudInfo()
		{
			if (Ready()) {
				randomObject.SetRandom();
				return "Ready";
			}

			return "Not ready!";
		}

		public override void CloudAction()
		{
			Action();
		}
    }

}
