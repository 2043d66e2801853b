/*
 * Reads a moves count from a text input and writes it into the chip adding args of every linked
 * AddChipAction, at start and on each edit.
 */
using Match3Engine.Creator;
using TMPro;
using UnityEngine;

public class TimerBombArgsSetter : MonoBehaviour
{
    public AddChipAction[] Actions;

    private void Start()
    {
        TMP_InputField input = GetComponent<TMP_InputField>();
        input.onValueChanged.AddListener(HandleValue);
        ModifyArgs(input.text);
    }

    void HandleValue(string s)
    {
        ModifyArgs(s);
    }

    void ModifyArgs(string s)
    {
        int value;
        // Text that is not an integer, or is 0 or less, becomes 1: "abc" and "0" give 1, while "7"
        // gives 7.
        if (!int.TryParse(s, out value) || value <= 0)
        {
            value = 1;
        }
        foreach (var addChipAction in Actions)
        {
            addChipAction.chipAddingArgs.TimerBombMovesCount = value;
        }
    }
}
