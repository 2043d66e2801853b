/*
 * Marker element storing plus, color and random settings for its slot; it stays in the field cache
 * and forwards chip queries to its slot.
 */
namespace Match3Engine
{
	public class LizardHole : Immovable
	{
		public Slot slot;
		public bool plus;
		public int color;
		public bool random;
		
		private void Awake()
		{
			FieldAssistant.main.CacheItem(this);
		}
		
		private void OnDestroy()
		{
			FieldAssistant.main.RemoveCachedItem(this);
		}

		public override void Initialize()
		{
			// empty
		}

		public override Chip GetChip()
		{
			return slot.GetChip();
		}
	}
}
