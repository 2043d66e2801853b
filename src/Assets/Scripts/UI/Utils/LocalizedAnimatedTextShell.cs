/*
 * Keeps at most one live LocalizedAnimatedText cloned from a deactivated template: each Appear
 * destroys the previous clone, instantiates a new one beside the template, sets its text, then
 * shows it, and Disappear fades only the current clone.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Utils
{
    public class LocalizedAnimatedTextShell : MonoBehaviour
    {
        [SerializeField] private LocalizedAnimatedText _template;

        private LocalizedAnimatedText _currentAnimatedText;

        private void Awake()
        {
            _template.gameObject.SetActive(false);
        }

        public void Appear(string text)
        {
            gameObject.SetActive(true);
            if (_currentAnimatedText)
                Destroy(_currentAnimatedText.gameObject);
          
            _currentAnimatedText = Instantiate(_template, _template.transform.parent);
            _currentAnimatedText.Text = text;
            _currentAnimatedText.Appear();
        }

        public void Disappear()
        {
            if (_currentAnimatedText)
            {
                _currentAnimatedText.Disappear();
            }
        }
    }
}
