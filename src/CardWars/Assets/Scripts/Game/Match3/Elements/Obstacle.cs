/*
 * Static blocker occupying a slot, holding no chip; passable is stored for other code.
 */
namespace Match3Engine
{
	public class Obstacle : Immovable
	{
		public Slot slot;
		public bool passable;

		private void Awake()
		{
			// empty
		}

		public override Chip GetChip()
		{
			return null;
		}

		public override void Initialize()
		{
			// empty
		}
	}
}
