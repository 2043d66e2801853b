using System;

[Serializable]
public class JournalData : BaseData
{
    public override void Update()
    {
    }
}
