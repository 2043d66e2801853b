using System;

/// <summary> Структура хранения одного бустера в сейвах </summary>
[Serializable]
public class BoostsV3SaveItem
{
    /// <summary> Тип бустера </summary>
    public int Type;

    /// <summary> Количество </summary>
    public int Count;

    /// <summary>
    /// A plain cast; integers outside the enum are returned unchecked.
    /// </summary>
    public BoosterType GetBoosterType()
    {
        return (BoosterType)Type;
    }
}
