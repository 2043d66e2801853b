/*
 * Shows a string as a row of separately animated characters: RefreshText spawns one pooled
 * TMP_Text per character, and Appear lets a layout group place them, measures and scales the row,
 * then turns the layout group off and bends the row along an arc with staggered appearances. Init
 * must run before the pool or canvas group is used, so both Awake and RefreshText call it, which
 * covers Text being set on an inactive clone before Awake. Disappear only fades the canvas group.
 */
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Utils
{
    [RequireComponent(typeof(CanvasGroup))]
    public class LocalizedAnimatedText : MonoBehaviour
    {
        [SerializeField] private TMP_Text _symbolTemplate;
        [SerializeField] private int _precacheCount = 10;
        [SerializeField] private float _appearanceInterval;
        [SerializeField] private AnimationCurve _arcCurve = AnimationCurve.EaseInOut(0, 0, 1, 0);
        [SerializeField] private HorizontalLayoutGroup _textGroup;
        [SerializeField] private float _arcPosOffsetValue;
        [SerializeField] private float _arcRotationFactor;
        [SerializeField] private float _widthTrhreshold = -1f;
        [SerializeField] private float _exclamationMarkFixOffset;
        [SerializeField] private string _testText;
        [SerializeField] private bool _testMode;

        private MonoPool<TMP_Text> _symbolPool;
        private CanvasGroup _canvasGroup;
        private string _text;
        private bool _initialized;
        private Canvas _canvas;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;

                RefreshText();
            }
        }

        public Canvas Canvas
        {
            get { return _canvas ?? (_canvas = GetComponentInParent<Canvas>()); }
        }

        private void Awake()
        {
            Init();
        }

        private void OnEnable()
        {
            if (_testMode)
            {
                Text = _testText;
                Appear();
            }
        }

        public void Appear()
        {
            // The layout group is destroyed and replaced by a new HorizontalLayoutGroup with
            // default settings, so settings on the serialized one are not used.
            if (_textGroup != null)
            {
                var go = _textGroup.gameObject;
                DestroyImmediate(_textGroup);
                _textGroup = go.AddComponent<HorizontalLayoutGroup>();
            }

            gameObject.SetActive(true);
            _textGroup.enabled = true;

            _canvasGroup.alpha = 1f;

            RefreshText();

            float fullWidth = 0f;
            // Pool reuse can leave clones out of text order in the hierarchy, so sibling order is
            // reset to spawn order, and each symbol is sized to its glyph before its width is
            // added to fullWidth.
            for (int i = 0; i < _symbolPool.SpawnedObjects.Count; i++)
            {
                var symbol = _symbolPool.SpawnedObjects[i];
                symbol.transform.SetSiblingIndex(i);
                symbol.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
                fullWidth += symbol.GetComponent<RectTransform>().sizeDelta.x;
            }

            // Only a positive limit applies. With a limit of 300, a 600-wide row scales to 0.5, a
            // 200-wide row clamps to 1, and an empty row divides to infinity and also clamps to 1.
            if (_widthTrhreshold > 0)
                transform.localScale = Vector3.one * Mathf.Clamp01(_widthTrhreshold / fullWidth);
            else
                transform.localScale = Vector3.one;

            var hlg = _textGroup.GetComponent<ContentSizeFitter>();
            hlg.SetLayoutHorizontal();

            // Layout is forced to settle now, and then the group is disabled so that a later
            // layout pass does not overwrite the arc offsets added below.
            Canvas.ForceUpdateCanvases();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_textGroup.GetComponent<RectTransform>());

            _textGroup.enabled = false;

            var symbolCounter = _symbolPool.SpawnedObjects.Count;

            var prevArcValue = 0f;
            var firstPosOffset = Vector3.zero;
            for (int i = 0; i < symbolCounter; i++)
            {
                var symbol = _symbolPool.SpawnedObjects[i];

                var animatedSymbol = symbol.GetComponent<UIAppearingElement>();

                // The index runs from 1/count to 1; for example, 4 symbols give 0.25, 0.5, 0.75
                // and 1. Rows of five or fewer get a fifth of the arc height.
                var index = (float)(i + 1) / symbolCounter;
                var evalArcValue = _arcCurve.Evaluate(index);

                if (symbolCounter <= 5)
                {
                    evalArcValue = evalArcValue / 5f; 
                }

                // Every symbol also moves left by half the row width, and symbols past the middle
                // are lifted by the first symbol's vertical offset times their distance past the
                // middle.
                var posOffset = Vector3.up * _arcPosOffsetValue * evalArcValue + 
                    Vector3.left * fullWidth / 2f;

                var diff = evalArcValue - prevArcValue;

                if (i == 0)
                    firstPosOffset = posOffset;

                if (index > 0.5)
                {
                    posOffset += Vector3.up * firstPosOffset.y * (index - 0.5f);
                }

                // The tilt follows the arc's slope: the curve change since the previous symbol,
                // times 180 and the rotation factor. ReleaseAll restored the template rotation, so
                // Rotate does not pile up across calls.
                symbol.transform.Rotate(0, 0, diff * 180f * _arcRotationFactor);


                if (symbol.text == "!")
                {
                    posOffset += animatedSymbol.transform.up * _exclamationMarkFixOffset * -diff * Canvas.scaleFactor;
                }

                symbol.transform.localPosition += posOffset;
                
                // With an interval of 0.05, the fifth symbol (i = 4) waits 0.2 seconds.
                animatedSymbol.TwAppearance.Delay = _appearanceInterval * i;
                animatedSymbol.Appear();
                prevArcValue = evalArcValue;
            }
        }

        public void Disappear()
        {
            _canvasGroup.DOFade(0f, .5f);
        }

        private void Init()
        {
            if (_initialized)
                return;

            _symbolPool = new MonoPool<TMP_Text>(_symbolTemplate, _precacheCount);
            _canvasGroup = GetComponent<CanvasGroup>();

            _initialized = true;
        }

        private void RefreshText()
        {
            Init();

            var text = Text;

            // The fixed string is reversed, so in this left-to-right row its first character ends
            // up rightmost.
            if (LocalizationUtils.IsCurrentLanguageArabic())
            {
                text = LocalizationUtils.FixArabicString(text);
                text = new string(text.Reverse().ToArray());
            }

            // All old symbols are returned first, then one is spawned per character. Text must not
            // be null here, and an empty string spawns none.
            _symbolPool.ReleaseAll();
            _symbolPool.Spawn(text.Length);

            for (int i = 0; i < _symbolPool.SpawnedObjects.Count; i++)
            {
                var symbol = _symbolPool.SpawnedObjects[i];
                var charSymbol = text[i];

                symbol.text = charSymbol.ToString();
            }
        }
    }
}
