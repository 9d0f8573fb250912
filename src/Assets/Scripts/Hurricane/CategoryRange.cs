/*
 * Holds a float start and end pair that Set assigns together.
 */
namespace Assets.Scripts.Hurricane
{
	public class CategoryRange
	{
		public float Start;
		public float End;

		public void Set(float start, float end)
		{
			Start = start;
			End = end;
		}
	}
}
