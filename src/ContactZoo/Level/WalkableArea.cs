/*
 * Holds an empty generator as a scene-wide singleton.
 */
namespace ContactZoo.Level
{
	public class WalkableArea : Singleton<WalkableArea>
	{
		public void Generate()
		{
		}
	}
}
