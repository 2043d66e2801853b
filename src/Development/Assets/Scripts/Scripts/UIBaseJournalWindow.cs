/*
 * Gives journal windows a quest journal reference and an input blocker object; the blocker's
 * active state is what counts as input being blocked.
 */
using UnityEngine;

public class UIBaseJournalWindow : UISimpleWindow
{
    public GameObject InputBlocker;
    
    public UIQuestJournal questJournal;

    public void BlockInput()
    {
        InputBlocker.SetActive(true);
    }

    public void UnlockInput()
    {
        InputBlocker.SetActive(false);
    }

    public bool IsBlockInput() { return InputBlocker.activeSelf; }
}
