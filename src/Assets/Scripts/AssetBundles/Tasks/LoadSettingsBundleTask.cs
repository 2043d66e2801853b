/// <summary>
/// After the base post-action, reapplies the current language by switching to it again.
/// </summary>
public class LoadSettingsBundleTask : LoadInitialBundleTask
{
	public LoadSettingsBundleTask(string bundleName) : base(bundleName) { }
	public override void DoPostAction()
	{
		base.DoPostAction();
		Language.SwitchLanguage(Language.CurrentLanguage());
	}
}
