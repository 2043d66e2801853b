namespace Assets.Scripts.Models.Meta
{
    // The currency bar's model side: hands out the UI item of a currency from the bar it wraps.
    public class CurrencyController
    {
        private readonly UICurrencyController _view;

        public CurrencyController(UICurrencyController view)
        {
            _view = view;
        }

        public UICurrencyItem GetCurrencyItem(SoftCurrencyType type)
        {
            return _view.GetCurrencyItem(type);
        }

        public static implicit operator CurrencyController(UICurrencyController view)
        {
            return view == null ? null : new CurrencyController(view);
        }
    }
}
