/*
 * Tests the static PresenterFactory by pointing it at named presenter assemblies and checking the
 * chains it builds. Each test first calls Initialize, which hands the factory this instance's
 * fresh cache managers and an assembly name; only then does it call BuildPresenterChain. The tests
 * then walk the chain through Next, read the cache managers directly to see when a scan is reused
 * or redone, and read the view's session to see which presenters processed a request.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using MVPChainingFactory.Example;
using MVPChainingFactory.Factory;
using MVPChainingFactory.Presenters;
using Xunit;

// PresenterFactory is static, so no two tests may use it at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MVPChainingFactory.Tests
{
	public class PresenterFactoryTests
	{
		/// <summary>
		/// The name of this test project, whose TestPresenters file declares the presenters scanned
		/// here.
		/// </summary>
		const string TestPresentersAssembly = "MVPChainingFactory.Tests";

		/// <summary>
		/// xUnit builds a new instance for each test, so each test starts with empty caches that it
		/// can read and invalidate itself.
		/// </summary>
		InMemoryCacheItemManager<Dictionary<Type, ConstructorInfo>> _metadataCache =
			new InMemoryCacheItemManager<Dictionary<Type, ConstructorInfo>>("__$PresenterMetadataKey");

		InMemoryCacheItemManager<PresenterSkeletonChain> _chainCache =
			new InMemoryCacheItemManager<PresenterSkeletonChain>("__$PresenterChainKey");

		ExampleView _view = new ExampleView();

		/// <summary>
		/// Every test calls this first, because the factory is static and would otherwise keep the
		/// caches and assembly of an earlier test.
		/// </summary>
		void Initialize(string presenterAssemblyName)
		{
			PresenterFactory.InitializeFactory(this._metadataCache, this._chainCache, presenterAssemblyName);
		}

		/// <summary>
		/// Follows Next from head until null, so a null head gives an empty list.
		/// </summary>
		static List<Presenter> ToList(Presenter head)
		{
			List<Presenter> presenters = new List<Presenter>();
			for (Presenter p = head; p != null; p = p.Next)
				presenters.Add(p);
			return presenters;
		}

		static Type[] TypesOf(Presenter head)
		{
			return ToList(head).ConvertAll(p => p.GetType()).ToArray();
		}

		[Fact]
		public void ChainOfUnmarkedPresentersKeepsTheirOrderAndIsBoundToViewAndMode()
		{
			this.Initialize("MVPChainingFactoryPresenters");

			Presenter head = PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.B);

			Assert.Equal(
				new[] { typeof(DefaultPresenter), typeof(P5), typeof(P4), typeof(P3), typeof(P2), typeof(P1) },
				TypesOf(head));
			Assert.All(ToList(head), p =>
			{
				Assert.Same(this._view, p.View);
				Assert.Equal(PresenterChainMode.B, p.ChainMode);
			});
		}

		/// <summary>
		/// The abstract RecordingPresenter is left out, and the position rules reorder the rest.
		/// </summary>
		[Fact]
		public void PositionRulesOrderTheConcretePresenters()
		{
			this.Initialize(TestPresentersAssembly);

			// The presenters are declared as Tail, AfterMiddle, Middle, Head, so this order holds
			// only if the position attributes were applied.
			Assert.Equal(
				new[] { typeof(HeadPresenter), typeof(MiddlePresenter), typeof(AfterMiddlePresenter), typeof(TailPresenter) },
				TypesOf(PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A)));
		}

		/// <summary>
		/// A node compared with the last node, which gives no answer, goes beside the reference node.
		/// </summary>
		[Fact]
		public void InsertingAgainstTheLastNodeWithNoAnswerPlacesTheNodeAfterTheReference()
		{
			PresenterSkeletonChain chain = new PresenterSkeletonChain();
			LinkedListNode<PresenterSkeleton> middle = chain.AddLast(new PresenterSkeleton(typeof(MiddlePresenter)));
			chain.AddLast(new PresenterSkeleton(typeof(AfterMiddlePresenter)));

			LinkedListNode<PresenterSkeleton> newNode =
				new LinkedListNode<PresenterSkeleton>(new PresenterSkeleton(typeof(AfterMiddlePresenter)));
			chain.InsertPresenter(middle, newNode, false);

			Assert.Same(newNode, middle.Next);
		}

		[Fact]
		public void InvalidConfigurationOrPresentersThrow()
		{
			this.Initialize(TestPresentersAssembly);
			PresenterFactory.PresenterAssembly = null;
			Assert.Throws<InvalidOperationException>(
				() => PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A));

			this.Initialize("TwoHeadPresenters");
			Assert.Throws<PresenterPositionException>(
				() => PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A));

			this.Initialize("NoViewCtorPresenters");
			Assert.Throws<InvalidOperationException>(
				() => PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A));
		}

		[Fact]
		public void CachedScanIsReusedUntilAManagerIsInvalidated()
		{
			this.Initialize(TestPresentersAssembly);
			PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A);
			// Kept so the next build can be checked against the same object.
			PresenterSkeletonChain scanned = this._chainCache.Get();

			PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A);
			// The same object means the second build reused the cached scan instead of scanning
			// again.
			Assert.Same(scanned, this._chainCache.Get());

			// Either key makes the factory rescan at once, here from another assembly.
			PresenterFactory.PresenterAssembly = "MVPChainingFactoryPresenters";
			this._metadataCache.Invalidate();
			// A DefaultPresenter head shows that the new assembly was scanned, as in the first
			// test.
			Assert.IsType<DefaultPresenter>(PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A));

			PresenterFactory.PresenterAssembly = TestPresentersAssembly;
			this._chainCache.Invalidate();
			// Invalidate clears the item before raising the event, so a non-null value here means
			// the factory stored a new scan inside its handler.
			Assert.NotNull(this._chainCache.Get());
			Assert.IsType<HeadPresenter>(PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.A));
		}

		/// <summary>
		/// The Head cannot handle the request and passes it on, in every mode but DoNotChain.
		/// </summary>
		[Theory]
		[InlineData(PresenterChainMode.A, "MiddlePresenter")]
		[InlineData(PresenterChainMode.B, "MiddlePresenter", "AfterMiddlePresenter", "TailPresenter")]
		[InlineData(PresenterChainMode.DoNotChain)]
		public void RequestGoesAsFarAsTheModeLets(PresenterChainMode mode, params string[] processed)
		{
			this.Initialize(TestPresentersAssembly);

			// In mode A the request stops at MiddlePresenter, the first presenter that handles it.
			// Mode B lets every presenter that handles it run. DoNotChain stops at the Head, which
			// never handles a request, so nothing is recorded.
			PresenterFactory.BuildPresenterChain(this._view, mode).HandleRequest();

			// Each presenter that processed the request wrote its type name as a session key.
			Assert.Equal(processed, ((SessionStore)this._view.Session).Keys);
		}

		[Fact]
		public void DoNotChainPresenterThatHandlesTheRequestKeepsIt()
		{
			this.Initialize(TestPresentersAssembly);

			// Next skips the Head and starts the request at MiddlePresenter.
			PresenterFactory.BuildPresenterChain(this._view, PresenterChainMode.DoNotChain).Next.HandleRequest();

			Assert.Equal(new[] { "MiddlePresenter" }, ((SessionStore)this._view.Session).Keys);
		}
	}
}
