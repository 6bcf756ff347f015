using System;
using System.Collections.Generic;
using System.Reflection;

using MVPChainingFactory.View;
using MVPChainingFactory.Presenters;
using MVPChainingFactory.Caching;



namespace MVPChainingFactory.Factory
{
	/// <summary>
	/// Creates Presenter objects
	/// </summary>
	public static class PresenterFactory
	{

		#region private members/all constants
		/// <summary>
		/// Both keys are matched in OnCacheInvalidated, so a cache manager must raise
		/// CacheInvalidated with exactly one of these strings for the rebuild to happen.
		/// </summary>
		internal const string CACHE_KEY_PRESENTER_METADATA = "__$PresenterMetadataKey";
		internal const string CACHE_KEY_PRESENTER_CHAIN = "__$PresenterChainKey";

		#endregion

		#region private static members

		private static ICacheItemManager<Dictionary<Type, ConstructorInfo>> _presenterMetadataCacheMgr 
			= null;

		private static ICacheItemManager<PresenterSkeletonChain> _presenterChainCacheMgr
			= null;

		private static string _presenterAssembly = null;

		/// <summary>
		/// One lock is shared by both lazy getters and ScanPresenters. Because Monitor locks are
		/// re-entrant, ScanPresenters can take it again while a getter already holds it.
		/// </summary>
		private static object _syncLock = new object();


		#endregion

		/// <summary>
		/// Gets or sets the name of the assembly that holds the presenters
		/// used to configure the factory.
		/// </summary>
		public static string PresenterAssembly
		{
			get
			{
				return _presenterAssembly;
			}
			set
			{
				_presenterAssembly = value;
			}
		}


		/// <summary>
		/// Allows setting/getting the Presenter metadata cache manager instance.
		/// This cache manager is used to cache the metadata containing the
		/// list of presenters in a dictionary with the key being
		/// the presenter type and the value being a constructor info instance.
		/// </summary>
		/// <remarks>
		/// Changing the cache manager after an initial call to
		/// <see cref="PresenterFactory.BuildPresenterChain"/> will
		/// have no effect.
		/// </remarks>
		public static ICacheItemManager<Dictionary<Type, ConstructorInfo>> 
			PresenterMetadataCacheManager
		{
			get
			{
				return _presenterMetadataCacheMgr;
			}
			// A null value throws here when the handler is attached. Each assignment adds another
			// handler, so setting the same manager twice makes it fire twice.
			set
			{
				_presenterMetadataCacheMgr = value;

				// Attach to the cache invalidation event get notified
				// when the cache is faulted out . This is necessary
				// to smoothly transfer instances to the local cache.
				_presenterMetadataCacheMgr.
					CacheInvalidated += 
						new CacheInvalidatedEventHandler<Dictionary<Type, ConstructorInfo>>(OnCacheInvalidated);
			}
		}

		/// <summary>
		/// Allows setting/getting the Presenter chain cache manager instance.
		/// This cache manager is used to cache the ordered chain of
		/// <see cref="PresenterSkeleton"/> instances.
		/// </summary>
		/// <remarks>
		/// Changing the cache manager after an initial call to
		/// <see cref="PresenterFactory.BuildPresenterChain"/> will
		/// have no effect.
		/// </remarks>
		public static ICacheItemManager<PresenterSkeletonChain>
			PresenterChainCacheManager
		{
			set
			{
				_presenterChainCacheMgr = value;

				// Attach to the cache invalidation event get notified
				// when the cache is faulted out . This is necessary
				// to smoothly transfer instances to the local cache.
				_presenterChainCacheMgr.
					CacheInvalidated += 
						new CacheInvalidatedEventHandler<PresenterSkeletonChain>(OnCacheInvalidated);

			}
			get
			{
				return _presenterChainCacheMgr;
			}
		}

		
		/// <summary>
		/// The evaluated <see cref="PresenterSkeletonChain"/> chain.
		/// </summary>
		public static PresenterSkeletonChain PresenterSkeletonChain
		{
			get
			{
				return PresenterFactory.GetPresenterSkeletonChain();
			}
		}


		#region cache related methods

		/// <summary>
		/// The assignment order matters: the two cache managers must be set before the first build,
		/// because the getters below dereference them without a null check.
		/// </summary>
		public static void InitializeFactory(
			ICacheItemManager<Dictionary<Type, ConstructorInfo>> presenterMetadataCacheManager, 
				ICacheItemManager<PresenterSkeletonChain> presenterChainCacheManager,
					string presenterAssemblyName)
		{
			PresenterFactory.PresenterMetadataCacheManager = presenterMetadataCacheManager;
			PresenterFactory.PresenterChainCacheManager = presenterChainCacheManager;
			PresenterFactory.PresenterAssembly = presenterAssemblyName;
		}

		public static Presenter BuildPresenterChain (IView boundView, PresenterChainMode modeOfChaining)
		{
			// All three settings are checked here, because the lazy scan below needs the managers
			// and Assembly.Load needs a name.
			if (_presenterChainCacheMgr == null || _presenterMetadataCacheMgr == null ||
					string.IsNullOrEmpty(_presenterAssembly))
				throw new InvalidOperationException("Either the " +
					"(PresenterChainCacheManager,PresenterMetadataCacheManager, " + 
						"PresenterAssembly)" + " properties" + " must be set or the" +
							" method InitializeFactory(..)" + " must be called before" 
								+ " invoking BuildPresenterChain.");

			// Fetch the skeleton chain
			PresenterSkeletonChain chain =
				PresenterFactory.PresenterSkeletonChain;

			// Track head & tail pointers to see if this is the
			// first presenter in the chain
			Presenter head = null;
			Presenter prevNode = null;

			// Hold a reference to the presenter created in the current
			// iteration so we can update the Next pointer
			Presenter temp = null;

			// Get the presenter metadata base information
			Dictionary<Type, ConstructorInfo> ctorCache =
				PresenterFactory.GetPresenterMetadata();

			// Iterate thru the chain and instantiate all the
			// presenter instances so we can construct the
			// linked list
			foreach (LinkedListNode<PresenterSkeleton> node
				in chain.Nodes)
			{

				// Every type in the chain was put into the ctor cache during the same scan. If the
				// two caches are evicted separately, this lookup can throw KeyNotFoundException.
				Type presenterType = node.Value.PresenterType;

				// Lookup the ctor cache and extract the 
				// ctor instance.
				ConstructorInfo ctorInfo =
					ctorCache[presenterType];

				if (ctorInfo != null)
				{

					// The arguments are given in the order of the (IView, PresenterChainMode)
					// signature that ConstructSkeletonNode required.
					temp = ctorInfo.Invoke(new object[] 
							{boundView, modeOfChaining}) as Presenter;


					// Set the head pointer
					// and prevNode pointer
					if (head == null)
					{
						// If the chain is empty, head stays null and null is returned to the
						// caller.
						head = prevNode = temp;
					}
					else
					{
						// update the linkages
						prevNode.Next = temp;
						prevNode = temp;
					}
				}
			}
			// return header of chain
			return head;
		}

		/// <summary>
		/// The value passed with the event is ignored. Either case reruns ScanPresenters, which
		/// refills both caches and not just the one that was invalidated.
		/// </summary>
		internal static void OnCacheInvalidated<T>(string key, T value)
		{
			switch (key)
			{
				// Rebuild the constructor info
				case CACHE_KEY_PRESENTER_METADATA:
					GetPresenterMetadata();
					break;
				case CACHE_KEY_PRESENTER_CHAIN:
					GetPresenterSkeletonChain();
					break;
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Retrieves a dictionary of presenters. This dictionary is 
		/// usually cached to provide quick access to the 
		/// inheriting classes and the chain.
		/// </summary>
		internal static Dictionary<Type, ConstructorInfo> GetPresenterMetadata()
		{
			// This is double-checked locking. The first Get avoids the lock on a warm cache, and
			// the second Get inside the lock stops two threads from both scanning.
			Dictionary<Type, ConstructorInfo> presenterMetadata =
				_presenterMetadataCacheMgr.Get();


			// Lazy initialization
			if (presenterMetadata == null)
			{
				lock (_syncLock)
				{
					if (_presenterMetadataCacheMgr.Get() == null)
						ScanPresenters();

					presenterMetadata = _presenterMetadataCacheMgr.Get();
				}
			}
			return presenterMetadata;
		}

		/// <exception cref="PresenterPositionException">
		/// </exception>
		internal static PresenterSkeletonChain GetPresenterSkeletonChain()
		{
			// Get the metadata cached chain
			PresenterSkeletonChain presenterChainMetadata =
				_presenterChainCacheMgr.Get();


			// Lazy initialization
			if (presenterChainMetadata == null)
			{
				lock (_syncLock)
				{
					if (_presenterChainCacheMgr.Get() == null)
						ScanPresenters();

					presenterChainMetadata = _presenterChainCacheMgr.Get();
				}
			}

			return presenterChainMetadata;
		}

		/// <summary>
		/// The constructor must take exactly (IView, PresenterChainMode), because that is the only
		/// signature BuildPresenterChain ever invokes. The found ConstructorInfo is also stored
		/// into ctorCache as a side effect.
		/// </summary>
		internal static LinkedListNode<PresenterSkeleton>
			ConstructSkeletonNode(Type presenterType, 
				Dictionary<Type, ConstructorInfo> ctorCache)
		{

			ConstructorInfo ci = 
				(!ctorCache.ContainsKey(presenterType)) ?  
					presenterType.GetConstructor(new Type[] {typeof(IView), typeof(PresenterChainMode)})
						: ctorCache[presenterType];

			if (ci == null)
				throw new InvalidOperationException(string.Format("The presenter implementation {0} has an \r\n" 
					+ "                                invalid ctor() signature", presenterType.FullName));
	
			ctorCache[presenterType] = ci;

			return new LinkedListNode<PresenterSkeleton>
				(new PresenterSkeleton(presenterType));
		}

		/// <remarks>
		/// This method just verifies the PresenterPositionAttribute
		/// for the Position values.
		/// </remarks>
		/// <param name="t">The presenter type with the attribute</param>
		/// <returns>Position enumeration value</returns>
		internal static Position GetPresenterPositionFromAttrib(Type t)
		{
			PresenterPositionAttribute pp =
				PresenterFactory.GetPresenterPositionMetadata(t);

			return (pp==null) ? Position.Middle : pp.PresenterChainPosition;
		}

		/// <summary>
		/// This method just verifies the PresenterPositionAttribute
		/// and returns a valid instance of it if found
		/// </summary>
		/// <param name="t">
		/// The presenter type containing the PresenterPositionAttribute
		/// </param>
		internal static PresenterPositionAttribute GetPresenterPositionMetadata(Type t)
		{
			// Only a single instance of this attribute can be found
			object[] posAttrib =
			t.GetCustomAttributes(typeof(PresenterPositionAttribute),false);


			// The attribute allows only one use per class by default, so index 0 is the only
			// instance there can be.
			return (posAttrib==null || posAttrib.Length == 0) 
					? null : posAttrib[0] as PresenterPositionAttribute;
		}

		/// <exception cref="PresenterPositionException">
		/// </exception>
		internal static void ScanPresenters()
		{
			Dictionary<Type, ConstructorInfo> ctorCache = 
				new Dictionary<Type, ConstructorInfo>();

			PresenterSkeletonChain chain = new PresenterSkeletonChain();

			int headCount = 0;
			int tailCount = 0;


			// The scan fills local objects and hands them to Put only at the end. If a validation
			// exception is thrown partway through, the caches keep their earlier contents.
			lock (_syncLock)
			{
				/* 
				 * Cache dictionary and linked list node management implemented as below:
				 * 
				 * Create temporary instances of the cache objects. Keep populating the temporary instances
				 * until all sanity checks run through. If all checks succeed then copy the content over to
				 * the cache managers.
				 * 
				 */

				Assembly presenterAssembly = Assembly.Load(PresenterAssembly);


				// GetTypes throws ReflectionTypeLoadException if any type in the assembly fails to
				// load.
				foreach (Type t in presenterAssembly.GetTypes())
				{
					Type parentType = t.BaseType;
					if (t.IsClass)
					{
						// The base-type walk accepts indirect subclasses of Presenter too.
						while (parentType != typeof(object)
							&& parentType != null)
						{
							if (parentType == typeof(Presenter)
								&& !t.IsAbstract)
							{

								// Verify positional metadata
								Position p = 
									GetPresenterPositionFromAttrib(t);
								ValidateHeadOrTailDefinition(ref headCount,
									ref tailCount, p);

								// Collect a list of all presenters
								// we can later use to build the chain
								LinkedListNode<PresenterSkeleton> 
									newNode = ConstructSkeletonNode(t,
										ctorCache);


								// Use the sorting algorithm to 
								// try and builds the chain

								// Use an Insertion Sort to build the skeleton chain (Thread Safe)

								LinkedListNode<PresenterSkeleton> rightNode = chain.First;

								if (rightNode == null)
								{
									// Introduction into the collection - first node marches ahead of the last node
									chain.AddFirst(newNode);
								}
								else
								{
									if (IsRDependent(newNode, rightNode, true) == Dependency.ComesAfter)
									{
										chain.AddBefore(rightNode, newNode);
										// This break leaves only the base-type walk, not the loop
										// over types, so scanning continues with the next type.
										break;
									}

									// Recursively check for dependency metadata
									chain.InsertPresenter(rightNode, newNode, false);
								}
							}
							// After InsertPresenter, the walk keeps climbing to object. Presenter
							// appears only once in a hierarchy, so each type is inserted once.
							parentType = parentType.BaseType;
						}
					}
				}

				// Save off the chain of presenters for faster
				// chain construction
				PresenterChainCacheManager.Put(chain);

				// Save off the constructor cache for faster
				// instance instantiation
				PresenterMetadataCacheManager.Put(ctorCache);

			}


		}

		/// <remarks>
		/// This method determines whether Presenter r needs to be called before
		/// Presenter l. The parameter isRAlreadyPresentInList indicates whether
		/// Presenter r is already present in the chain or is about to be
		/// inserted into the chain.
		/// </remarks>
		internal static Dependency IsRDependent(PresenterSkeleton l, PresenterSkeleton r, bool isRAlreadyPresentInList)
		{

			// Do not perform compare if l and r are identical
			if (l.PresenterType.FullName == r.PresenterType.FullName)
				return Dependency.NotDefined;

			// Check if Presenter r is defined at the chain head or end??
			Dependency d =
				InferRDependentFromPositionMetadata(r,true);

			if (d != Dependency.NotDefined)
				return d;

			// Also check the left hand side to see if this
			// is marked at the head mark
			d = InferRDependentFromPositionMetadata(l,false);

			if (d != Dependency.NotDefined)
				return d;



			// Get the two presenter objects and check if a metadata
			// defined constraint exists 
			PresenterPositionAttribute pposrt = 
				PresenterFactory.GetPresenterPositionMetadata(r.PresenterType);
			PresenterPositionAttribute pposlt = 
				PresenterFactory.GetPresenterPositionMetadata(l.PresenterType);

			Type rtype = (pposrt==null) ? null : pposrt.ComesAfter;
			Type ltype = (pposlt==null) ? null : pposlt.ComesAfter;

			if (rtype != null && rtype.FullName == l.PresenterType.FullName)
				return Dependency.ComesAfter;

			if (ltype != null && ltype.FullName == r.PresenterType.FullName)
				return Dependency.ComesBefore;

			// If no marker applies, the result depends on which side is the inserting node. A new
			// node placed after the first node gets ComesBefore, which means it goes to the right.
			return (isRAlreadyPresentInList) ? Dependency.ComesBefore : Dependency.ComesAfter;
		}

		internal static Dependency IsRDependent(LinkedListNode<PresenterSkeleton> l, 
			LinkedListNode<PresenterSkeleton> r, bool isRAlreadyPresentInList)
		{

			return 
				(l.Value != null && r.Value != null) ?
					IsRDependent(l.Value, r.Value,
						isRAlreadyPresentInList) : Dependency.NotDefined;
		}

		/// <remarks>
		/// The isRNode flag, if true indicates a decoration on the existing chain node. The falg 
		/// when set to false indiactes a decoration on the node being inserted into the chain.
		/// </remarks>
		internal static Dependency InferRDependentFromPositionMetadata(PresenterSkeleton node, bool isRNode)
		{
			PresenterPositionAttribute ppa =
				PresenterFactory.GetPresenterPositionMetadata(node.PresenterType);

			Position p =
				(ppa==null) ?
					Position.Middle: 
						ppa.PresenterChainPosition;

			if (p == Position.Head)
			{
				// This mutates the cached skeleton, and InsertPresenter later reads
				// PresenterPosition to force the node to the head or the tail.
				node.PresenterPosition = Position.Head;
				return (!isRNode) ? Dependency.ComesAfter : Dependency.ComesBefore;
			}
			else if (p == Position.Tail)
			{
				node.PresenterPosition = Position.Tail;
				return (!isRNode) ? Dependency.ComesBefore : Dependency.ComesAfter;
			}
			else return Dependency.NotDefined;
		}

		internal static bool IsMarkedHeadOfChain(PresenterSkeleton p)
		{
			PresenterPositionAttribute ppa =
				PresenterFactory.GetPresenterPositionMetadata(p.PresenterType);

			Position pos =
				(ppa == null) ? 
					Position.Middle: ppa.PresenterChainPosition;

			return (pos == Position.Head);
		}

		/// <exception cref="PresenterPositionException">
		/// </exception>
		private static void ValidateHeadOrTailDefinition(ref int headCount, 
			ref int tailCount, Position p)
		{
			switch (p)
			{
				case Position.Head :
					headCount ++;
					break;
				case Position.Tail :
					tailCount ++;
					break;
			}

			// The counts cover the whole scan, so a second Head or a second Tail anywhere in the
			// assembly aborts the entire build.
			if (headCount > 1)
				throw new PresenterPositionException(Position.Head, headCount);

			if (tailCount > 1)
				throw new PresenterPositionException(Position.Tail, tailCount);
		}


		#endregion


	}
}
