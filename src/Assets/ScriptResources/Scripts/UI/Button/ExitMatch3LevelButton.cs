/*
 * Button handler that asks the GameController singleton to leave the current match-3 level.
 */
using UnityEngine;

public class ExitMatch3LevelButton : MonoBehaviour
{
    public void ExitLevel()
    {
        GameController.Instance.QuitMatch3Level();
    }
}
