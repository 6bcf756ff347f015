using MVPChainingFactory.Presenters;

namespace NoViewCtorPresenters
{
	/// <summary>
	/// A presenter with no public (IView, PresenterChainMode) constructor, which the factory refuses.
	/// </summary>
	public class NoViewCtorPresenter : Presenter
	{
		protected override bool CanHandleRequest()
		{
			return true;
		}

		protected override void ProcessRequest()
		{
		}
	}
}
