using UnityEngine;

// The exclamation mark on a dialogue character image: hidden until Init shows it.
public class CharacterDialogueExplanationPoint : MonoBehaviour
{
    public GameObject point;

    public void Init()
    {
        point.SetActive(true);
    }
}
