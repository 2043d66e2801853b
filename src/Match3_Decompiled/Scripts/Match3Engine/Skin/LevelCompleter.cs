/*
 * A cheat button that forces the current level to complete; it hides itself unless cheats are
 * enabled and stays non-interactable after one press until re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine
{
	public class LevelCompleter : MonoBehaviour
	{
		private Button _button;

		private void Awake()
		{
			_button = GetComponent<Button>();
			if (!ResourceManager.GetGeneralSettings().IsEnableCheats)
			{
				base.gameObject.SetActive(false);
			}
		}

		private void OnEnable()
		{
			_button.interactable = true;
			print("btn enabled");
		}

		public void SetLevelComplete()
		{
			SessionAssistant.logic.SetComplete();
			_button.interactable = false;
		}
	}
}
