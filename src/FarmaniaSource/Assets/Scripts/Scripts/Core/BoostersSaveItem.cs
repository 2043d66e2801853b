using System;

/// <summary> Структура хранения одного бустера в сейвах </summary>
[Serializable]
public class BoostersSaveItem
{
    /// <summary> Тип бустера </summary>
    public BoosterType Type;

    /// <summary> Количество </summary>
    public int Count;
}
