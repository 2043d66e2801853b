/*
 * Presents cutscene dialogue: a name label on one of three sides, a localized line typed out one
 * character at a time, a bubble over the speaking character, and an accept button whose callback
 * fires only after the typing finishes. Dialogue objects are loaded by name from Resources on
 * first use and cached. They are hidden whenever the panel hides and destroyed when the window
 * closes. The skip button hands control to the cutscene ActionManager.
 */
using Assets.Scripts.Cutscene;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterDialogueWindow : UIBaseWindow
{
	public Image characterImage;

	public Image secondCharacterImage;

	public Image backImage;

	public TMP_Text characterNameTextElement;

	public TMP_Text characterNameRightTextElement;

	public TMP_Text characterNameSecondRightTextElement;

	public TMP_Text dialogueTextElement;

	public float delayShowText;

	public GameObject goCharacterNameLeft;

	public GameObject goCharacterNameRight;

	public GameObject goCharacterNameSecondRight;

	public GameObject goAcceptButton;

	public Transform dialogueObjectsRoot;

	public UIElementBaseAnimation cutSceneAnaimtion;

	public UIElementBaseAnimation dialogueAnimation;

	private Dictionary<string, BaseDialogueGameObject> _dialogueObjects = new Dictionary<string, BaseDialogueGameObject>();

	private Tweener dialogueTweeneer;

	private Action _acceptButtonClick;

	public bool IsDialoguePanelShown
	{
		get;
		private set;
	}

	public UIDialogueBubble DialogueBubble
	{
		get
		{
			// Looked up from the GameUI window on every access rather than cached.
			return UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").dialogueBubble;
		}
	}

	protected override void CreateWindow()
	{
		base.CreateWindow();
		// The panel starts hidden without a fade, whatever the base class decided about the
		// window.
		HideDialoguePanel(true);
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		HideDialoguePanel(true);
		// Destroying the cached objects here means the next cutscene loads fresh ones.
		ClearDialogueObjects();
	}

	public void OpenCutScene()
	{
		// Opens this window through its parent, closing its siblings, and hides the accept button
		// until a line asks for it.
		SwitchWindow(nameId);
		goAcceptButton.SetActive(false);
	}

	public void ShowDialoguePanel()
	{
		dialogueAnimation.ShowElement(UIAnimationMode.Force);
		IsDialoguePanelShown = true;
	}

	public void HideCutScene()
	{
		HideDialoguePanel(true);
		CloseWindow();
	}

	public void HideDialoguePanel(bool immediately = false)
	{
		// The default, immediately false, fades; true forces the hide.
		UIAnimationMode mode = (!immediately) ? UIAnimationMode.Fade : UIAnimationMode.Force;
		dialogueAnimation.HideElement(mode);
		HideAllDialogueObjects();
		IsDialoguePanelShown = false;
	}

	public void ShowDialogText(string characterName, string textKey, DialogueNamePosition namePosition = DialogueNamePosition.Left)
	{
		CharacterSystem.BaseCharacter characterByName = MonoSingleton<GameController>.Instance.GetCharacterByName(characterName);
		if (characterByName != null)
		{
			// The bubble shows only a placeholder, and only when the character is known.
			DialogueBubble.Show(characterByName, "...");
		}
		SetNameText(characterName, namePosition);
		string text = Language.Get(textKey, "Dialogues");
		text = TextUtils.ReplaceDialogueTextByUserInput(text);
		dialogueTextElement.text = string.Empty;
		// Typing speed is 0.04 s per character; e.g. a 75-character line is revealed over 3 s.
		float duration = (float)text.Length * 0.04f;
		// The text element must be a TextMeshProUGUI, otherwise the cast throws.
		TextMeshProUGUI target = (TextMeshProUGUI)dialogueTextElement;
		target.text = text;
		target.maxVisibleCharacters = 0;
		dialogueTweeneer = target.DOMaxVisibleCharacters(text.Length, duration);
		dialogueTweeneer.Play();
	}

	public void ShowAcceptButton(Action acceptButtonClick)
	{
		goAcceptButton.SetActive(true);
		_acceptButtonClick = acceptButtonClick;
	}

	public void HideAcceptButton()
	{
		goAcceptButton.SetActive(false);
		_acceptButtonClick = null;
	}

	public void OnAcceptedButtonClick()
	{
		if (_acceptButtonClick != null)
		{
			// A press while the line is still typing only completes it; the next press runs the
			// callback and hides the button.
			if (dialogueTweeneer.IsPlaying())
			{
				dialogueTweeneer.Complete();
				return;
			}
			_acceptButtonClick();
			dialogueTweeneer = null;
			HideAcceptButton();
		}
	}

	public void OnSkipButtonClick()
	{
		MonoSingleton<Assets.Scripts.Cutscene.ActionManager>.Instance.SkipDialogActions();
	}

	public void PlayDialogueAnimation(string dialogueObjectName, DialogueObjectActionType type, string actionValue)
	{
		BaseDialogueGameObject dialogueGO = GetDialogueGO(dialogueObjectName);
		dialogueGO.DoAction(type, actionValue);
	}

	public void ChangeDialogueSprite(string dialogueObjectName, DialogueGameObjectSpriteType spriteType, string spriteName, bool isShowExplPoint)
	{
		BaseDialogueGameObject dialogueGO = GetDialogueGO(dialogueObjectName);
		// The prefab is looked up in resources first and falls back to the dialogues asset bundle.
		GameObject gameObject = ResourceManager.GetResource<GameObject>("DialoguePrefabs", spriteName) ?? MonoSingleton<AssetBundlesLoader>.Instance.GetResourceAsset<GameObject>("dialogues", "DialoguePrefabs", spriteName, "prefab", true);
		dialogueGO.ChangeCharacterImage(spriteType, gameObject.gameObject, isShowExplPoint);
	}

	public bool IsAnimationPlaying(string dialogueObjectName)
	{
		BaseDialogueGameObject value;
		// Unknown names report false without creating an object.
		return _dialogueObjects.TryGetValue(dialogueObjectName, out value) && value.IsActionPlaying();
	}

	private void SetNameText(string character, DialogueNamePosition namePosition = DialogueNamePosition.Left)
	{
		switch (namePosition)
		{
		// Each case shows one label and hides the other two; a value outside the three leaves the
		// labels unchanged.
		case DialogueNamePosition.Left:
			characterNameTextElement.text = GetLocalizedCharacterName(character);
			goCharacterNameLeft.SetActive(true);
			goCharacterNameRight.SetActive(false);
			goCharacterNameSecondRight.SetActive(false);
			break;
		case DialogueNamePosition.Right:
			characterNameRightTextElement.text = GetLocalizedCharacterName(character);
			goCharacterNameLeft.SetActive(false);
			goCharacterNameRight.SetActive(true);
			goCharacterNameSecondRight.SetActive(false);
			break;
		case DialogueNamePosition.SecondRight:
			characterNameSecondRightTextElement.text = GetLocalizedCharacterName(character);
			goCharacterNameLeft.SetActive(false);
			goCharacterNameRight.SetActive(false);
			goCharacterNameSecondRight.SetActive(true);
			break;
		}
	}

	private string GetLocalizedCharacterName(string character)
	{
		// The key is CharacterName. followed by the given name, in the Dialogues table.
		return Language.Get(string.Format("CharacterName.{0}", character), "Dialogues");
	}

	private BaseDialogueGameObject GetDialogueGO(string dialogueObjectName)
	{
		// Objects are created on first request and reused afterwards.
		if (!_dialogueObjects.ContainsKey(dialogueObjectName))
		{
			CreateDialogueGO(dialogueObjectName);
		}
		return _dialogueObjects[dialogueObjectName];
	}

	private void CreateDialogueGO(string dialogueObjectName)
	{
		GameObject original = Resources.Load<GameObject>("DialogueGO/" + dialogueObjectName);
		BaseDialogueGameObject component = UnityEngine.Object.Instantiate(original).GetComponent<BaseDialogueGameObject>();
		component.transform.SetParent(dialogueObjectsRoot, false);
		_dialogueObjects.Add(dialogueObjectName, component);
		SetRootDirty();
	}

	private void SetRootDirty()
	{
		// Turning the root off and on makes Unity run OnDisable and OnEnable on every child,
		// including the object just added.
		dialogueObjectsRoot.gameObject.SetActive(false);
		dialogueObjectsRoot.gameObject.SetActive(true);
	}

	private void HideAllDialogueObjects()
	{
		foreach (BaseDialogueGameObject value in _dialogueObjects.Values)
		{
			// Hidden objects stay cached for reuse.
			value.DoAction(DialogueObjectActionType.Hide, string.Empty);
		}
	}

	private void ClearDialogueObjects()
	{
		foreach (BaseDialogueGameObject value in _dialogueObjects.Values)
		{
			UnityEngine.Object.Destroy(value.gameObject);
		}
		_dialogueObjects.Clear();
	}
}
