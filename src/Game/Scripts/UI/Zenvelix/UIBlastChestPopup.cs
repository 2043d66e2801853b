/*
 * Fills the blast chest popup's header, description and button label from the Common localization
 * table when it opens. It fills them again in OnLanguageSwitch so the texts follow a language
 * change.
 */
using TMPro;

public class UIBlastChestPopup : UIBaseWindow, ILocalize
{
    public TMP_Text Header;
    public TMP_Text Description;
    public TMP_Text Button;
    
    public override void OpenWindow()
    {
        base.OpenWindow();

		Header.text = Language.Get("BlastChestPopup.Title", "Common");
		Description.text = Language.Get("BlastChestPopup.Description", "Common");
		Button.text = Language.Get("BlastChestPopup.Button", "Common");
	}

	public void OnLanguageSwitch()
    {
		Header.text = Language.Get("BlastChestPopup.Title", "Common");
		Description.text = Language.Get("BlastChestPopup.Description", "Common");
		Button.text = Language.Get("BlastChestPopup.Button", "Common");
	}
}
