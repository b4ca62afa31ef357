namespace UI
{
	/// <summary>
	/// One queued notice: the text to show and how many seconds it stays on screen.
	/// </summary>
	public class Notification
	{
		public string message;
		public float lifetime;
	}
}
