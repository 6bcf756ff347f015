namespace MVPChainingFactory.Caching
{
	/// <summary>
	/// The events signatures depict the general pattern for
	/// event handlers that handle cache invalidation.
	/// </summary>
	public delegate void CacheInvalidatedEventHandler<T>(string key, T value);

	/// <summary>
	/// Represents a interface that can be used to manage a cache item.
	/// </summary>
	public interface ICacheItemManager<T>
	{

		/// <summary>
		/// Retrieves a item of type 'T' from the external storage.
		/// </summary>
		T Get();

		/// <summary>
		/// Saves the item of type 'T' to the external storage.
		/// </summary>
		/// <param name="item">The instance of type 'T' to save.</param>
		void Put(T item);

		/// <summary>
		/// Retrieves the cache lookup key.
		/// </summary>
		string GetCacheKey();

		/// <summary>
		/// An event that notifies clients when the cache is invalidated. This event
		/// allows the client to reload the cached item into its locally instantiated
		/// cache. It is only intended to be a one time notification that fires when
		/// a cache has been killed--i.e. removed from storage and invalidated.
		/// </summary>
		event CacheInvalidatedEventHandler<T> CacheInvalidated;
	}
}
