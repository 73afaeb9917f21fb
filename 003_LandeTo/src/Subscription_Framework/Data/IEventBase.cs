namespace Subscription_Framework.Data
{
	/// <summary>
	/// A kind of data event to subscribe to: list events (ListEvent) or transaction events (TxnEvent).
	/// </summary>
	public interface IEventBase
	{
	}
}
