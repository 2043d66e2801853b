/*
 * Base for slot elements that set themselves up through Initialize.
 */
namespace Match3Engine
{
	public abstract class Immovable : ChipBehaviour
	{
		public abstract void Initialize();
	}
}
