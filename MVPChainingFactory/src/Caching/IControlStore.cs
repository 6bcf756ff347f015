namespace MVPChainingFactory.Caching
{
    /// <summary>
    /// Provides an interface to store and retrieve items from the build in 
    /// web application control store. 
    /// 
    /// This interface differs from the <see cref="MVPChainingFactory.Caching.ISessionStore"/> in adding
    /// a generics style implementation. Retrieving state from the web application
    /// is inherently type unsafe. Specifying the type as part of the retrieval 
    /// interface allows us to get a strongly typed collection which is helpful
    /// in working with the factory classes.
    /// </summary>
    public interface IControlStore<V>
    {
        /// <summary>
        /// V fixes the value type per store, so reads need no cast, unlike ISessionStore.
        /// </summary>
        V this[string key] { get; set; }
    }
}
