/*
 * Pairs an FUE name with two predicates: one decides whether to schedule the FUE, the other
 * whether it may be shown now. Both are evaluated again on every call.
 */
using System;

public class SchedulableFUE
{
    private Func<bool> _shouldSheduleCondition;
    private Func<bool> _shouldLoadCondition;

    public SchedulableFUE(string fueName, Func<bool> shouldScheduleCondition, Func<bool> shouldLoadCondition)
    {
        Name = fueName;
        _shouldSheduleCondition = shouldScheduleCondition;
        _shouldLoadCondition = shouldLoadCondition;
    }

    public string Name { get; private set; }

    public bool ShouldScheduleFUE()
    {
        return _shouldSheduleCondition();
    }

    public bool ShouldShowFUE()
    {
        return _shouldLoadCondition();
    }
}
