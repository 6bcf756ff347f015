using MVPChainingFactory.Caching;

namespace MVPChainingFactory.View
{
	/// <summary>
	/// Desribes minimal functionality of a view object.
	/// </summary>
	public interface IView
	{
        /// <summary>
        /// The property can be set, so a presenter can attach a session store after it is
        /// constructed.
        /// </summary>
        ISessionStore Session { get; set; }
	}
}
