/*
 * Wraps a single IAPHistory for the save, leaving BaseData's empty Update and Apply in place.
 */
using System;
using Assets.Scripts.Core;

[Serializable]
public class IAPData : BaseData
{
    public IAPHistory IAPHistory = new IAPHistory();
}
