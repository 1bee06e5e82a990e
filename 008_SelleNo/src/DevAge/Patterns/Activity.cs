/*
 * Concrete activity whose OnWork does nothing, so running it does no work.
 */
namespace DevAge.Patterns
{
	public class Activity : ActivityBase
	{
		protected override void OnWork()
		{}
	}
}
