namespace MVPChainingFactory.Presenters
{
	/// <summary>
	/// This enumeration defines how this Presenter is used within a chain of Presenters. 
	/// In mode "A", a Presenter that handles the request ends the processing of the chain.
	/// In mode "B", the request is forwarded along the chain even after this Presenter
	/// has processed it. In mode "DoNotChain", the request is never forwarded, whether this
	/// Presenter has processed it or not.
	/// </summary>
	public enum PresenterChainMode
	{
		/// <summary>
		/// Mode A stops at the first presenter that handles the request, and mode B keeps
		/// forwarding. Because this is the default value, an unset mode means A.
		/// </summary>
		A,
		B,
		DoNotChain
	}
}
