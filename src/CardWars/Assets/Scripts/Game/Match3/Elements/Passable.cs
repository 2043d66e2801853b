/*
 * Placeholder element with no chip and no setup.
 */
namespace Match3Engine
{
	public class Passable : Immovable
	{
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
