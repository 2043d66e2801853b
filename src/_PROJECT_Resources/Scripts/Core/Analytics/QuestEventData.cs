/*
 * Holds one quest's analytics values; Clone returns a shallow field-by-field copy through
 * MemberwiseClone.
 */
using System;

namespace RanchoBlastAnalytics
{
	public class QuestEventData : ICloneable
	{
	  public string Id;
	  public bool LocationUnlocked;
	  public string SelectedSkinId;
	  public SoftCurrencyType CurrencyTypeForPass;
	  public int SpentCurrencyForPass;

	  public object Clone() => MemberwiseClone();
	}
}
