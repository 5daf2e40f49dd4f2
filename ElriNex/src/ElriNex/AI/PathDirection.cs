/*
 * Lists four movement directions plus Deadlock, which takes the default value zero.
 */
namespace ElriNex.AI
{
	public enum PathDirection
	{
		Deadlock = 0,

		Right = 1,
		Left = 2,
		Forward = 3,
		Backward = 4
	}
}
