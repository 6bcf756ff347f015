using MVPChainingFactory.Factory;
using MVPChainingFactory.Presenters;
using MVPChainingFactory.View;

namespace MVPChainingFactory.Tests
{
	/// <summary>
	/// The shared base of the presenters that the tests scan. Being abstract, it is no presenter
	/// of the chain itself. Each presenter notes its type name in the view's session when it
	/// processes a request.
	/// </summary>
	public abstract class RecordingPresenter : Presenter
	{
		protected RecordingPresenter(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}

		protected override bool CanHandleRequest()
		{
			return true;
		}

		protected override void ProcessRequest()
		{
			this.View.Session[this.GetType().Name] = true;
		}
	}

	// Declared in an order that the position rules must change.

	[PresenterPosition(Position.Tail)]
	public class TailPresenter : RecordingPresenter
	{
		public TailPresenter(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}
	}

	[PresenterPosition(Position.Middle, typeof(MiddlePresenter))]
	public class AfterMiddlePresenter : RecordingPresenter
	{
		public AfterMiddlePresenter(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}
	}

	public class MiddlePresenter : RecordingPresenter
	{
		public MiddlePresenter(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}
	}

	/// <summary>
	/// The Head cannot handle a request, so it can only pass one on.
	/// </summary>
	[PresenterPosition(Position.Head)]
	public class HeadPresenter : RecordingPresenter
	{
		public HeadPresenter(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}

		protected override bool CanHandleRequest()
		{
			return false;
		}
	}
}
