/*
 * Base for one bundle's task. It holds the bundle name, a completion flag that subclasses set
 * inside Do, and the location assets the controller attaches. By default a task needs no loading
 * screen and its post action does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class BaseBundleAssetTask {
	protected List<BaseLocationAsset> _locationAssets = new List<BaseLocationAsset>();


	public BaseBundleAssetTask(string bundleName){
		BundleName = bundleName;
	}

	public string BundleName { get; private set; }
	public bool IsCompleted { get; protected set; }

	public void AddLocationAsset(BaseLocationAsset locationAsset){
		_locationAssets.Add(locationAsset);
	}

	public abstract void Do();

	public virtual bool IsLoadingScreenRequeired(){
		return false;
	}

    public virtual void DoPostAction() {

    }
}
