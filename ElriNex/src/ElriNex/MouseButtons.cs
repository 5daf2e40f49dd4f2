namespace ElriNex
{
	/// <summary>
	/// Mouse button indices as Input.GetMouseButton takes them.
	/// </summary>
	public enum MouseButtons
	{
		Left = 0
	}
}
