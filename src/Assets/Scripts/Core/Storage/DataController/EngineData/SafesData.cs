/*
 * Snapshots the safes controller's pack, timing, key count and position, plus per-safe states and
 * level ids, and hands the whole object back to ApplySaves on load. Both methods return early when
 * there is no controller.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;

[Serializable]
public class SafesData : BaseData
{
    public string SafePackId;
    public int CreateTime;
    public int CollectedKeys;
    public int SafeNum;
    public int LevelNum;
    public List<SafesController.SafeState> SafeStates;
    public List<SafeLevelSeq> SafeLevels;

    /// <summary>
    /// Wraps one safe's id list, so the save holds a list of objects rather than a list of lists.
    /// </summary>
    [Serializable]
    public class SafeLevelSeq
    {
        public List<string> Ids;
    }

    public override void Update()
    {
        var ctrl = GameController.Instance.SafesController;
        if (ctrl == null)
            return;

        SafePackId = ctrl.CurrentSafePackId;
        CreateTime = ctrl.CreateTime;
        CollectedKeys = ctrl.CollectedKeysAmount;
        SafeNum = ctrl.CurrentSafeNum;
        LevelNum = ctrl.CurrentLevelNum;
        // SafeStates and SafeLevels are parallel: index i of each describes the i-th safe in
        // ctrl.Safes.
        SafeStates = ctrl.Safes.ConvertAll(x => x.State);
        SafeLevels = ctrl.Safes.ConvertAll(x =>
        {
            var s = new SafeLevelSeq();
            s.Ids = x.Levels;
            return s;
        });
    }

    public override void Apply()
    {
        var ctrl = GameController.Instance.SafesController;
        if (ctrl == null)
            return;

        ctrl.ApplySaves(this);
    }
}
