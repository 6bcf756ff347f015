using System;
using System.Collections.Generic;
using System.Reflection;

using MVPChainingFactory.Caching;
using MVPChainingFactory.Factory;
using MVPChainingFactory.Presenters;
using MVPChainingFactory.View;

namespace MVPChainingFactory.Example
{
	/// <summary>
	/// Keeps one cache item in memory under a key, as a caller of the factory would.
	/// </summary>
	public class InMemoryCacheItemManager<T> : ICacheItemManager<T>
	{
		string _key;

		T _item;

		public InMemoryCacheItemManager(string key)
		{
			this._key = key;
		}

		public event CacheInvalidatedEventHandler<T> CacheInvalidated;

		public T Get()
		{
			return this._item;
		}

		public void Put(T item)
		{
			this._item = item;
		}

		public string GetCacheKey()
		{
			return this._key;
		}

		/// <summary>
		/// Drops the item and raises CacheInvalidated with the key, so the factory rescans.
		/// </summary>
		public void Invalidate()
		{
			T item = this._item;
			this._item = default(T);

			if (this.CacheInvalidated != null)
				this.CacheInvalidated(this._key, item);
		}
	}

	/// <summary>
	/// A session store backed by a dictionary.
	/// </summary>
	public class SessionStore : Dictionary<string, object>, ISessionStore
	{
	}

	public class ExampleView : IView
	{
		ISessionStore _session = new SessionStore();

		public ISessionStore Session
		{
			get
			{
				return this._session;
			}
			set
			{
				this._session = value;
			}
		}
	}

	public static class Program
	{
		public static void Main()
		{
			InMemoryCacheItemManager<PresenterSkeletonChain> chainCache =
				new InMemoryCacheItemManager<PresenterSkeletonChain>("__$PresenterChainKey");

			PresenterFactory.InitializeFactory(
				new InMemoryCacheItemManager<Dictionary<Type, ConstructorInfo>>("__$PresenterMetadataKey"),
					chainCache, "MVPChainingFactoryPresenters");

			IView view = new ExampleView();
			Presenter head = PresenterFactory.BuildPresenterChain(view, PresenterChainMode.A);
			Print("Mode A:", head);
			Print("Mode B:", PresenterFactory.BuildPresenterChain(view, PresenterChainMode.B));

			head.HandleRequest();
			Console.WriteLine("HandleRequest called on " + head.GetType().Name);

			chainCache.Invalidate();
			Print("After rescan:", PresenterFactory.BuildPresenterChain(view, PresenterChainMode.A));
		}

		/// <summary>
		/// Writes each presenter's type name and ChainMode in chain order, on one line.
		/// </summary>
		static void Print(string title, Presenter head)
		{
			Console.Write(title);
			for (Presenter p = head; p != null; p = p.Next)
				Console.Write(" {0}({1})", p.GetType().Name, p.ChainMode);
			Console.WriteLine();
		}
	}
}
