// Stand-in for DOTween's TextMeshPro shortcuts (DG.Tweening): DOMaxVisibleCharacters on TMP_Text.
using TMPro;

namespace DG.Tweening
{
    public static partial class ShortcutExtensions
    {
        public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
        {
            return Own(target, DOTween.To(() => target.maxVisibleCharacters, x => target.maxVisibleCharacters = x, endValue, duration));
        }
    }
}
