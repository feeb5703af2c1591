namespace LormeVel.FLE
{
	/// <summary>
	/// Event data handed to a DataEventHandlerFunction.
	/// </summary>
	public class CEvent
	{
	}
}
