using MVPChainingFactory.Factory;
using MVPChainingFactory.Presenters;
using MVPChainingFactory.View;

namespace TwoHeadPresenters
{
	/// <summary>
	/// Two presenters marked as the Head of one chain, which the factory refuses.
	/// </summary>
	[PresenterPosition(Position.Head)]
	public class FirstHead : Presenter
	{
		public FirstHead(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}

		protected override bool CanHandleRequest()
		{
			return true;
		}

		protected override void ProcessRequest()
		{
		}
	}

	[PresenterPosition(Position.Head)]
	public class SecondHead : FirstHead
	{
		public SecondHead(IView view, PresenterChainMode chainMode) : base(view, chainMode)
		{}
	}
}
