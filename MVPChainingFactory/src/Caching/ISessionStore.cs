namespace MVPChainingFactory.Caching
{
    /// <summary>
    /// Provides an interface to store and retrieve items from the build in 
    /// web application Session store
    /// </summary>
    public interface ISessionStore
    {
        /// <summary>
        /// Values come back untyped, and callers must cast them themselves.
        /// </summary>
        object this[string key] { get; set; }
    }
}
