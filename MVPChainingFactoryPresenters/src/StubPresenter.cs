/*
 * Defines six presenter classes on the shared Presenter base. Each one accepts every request,
 * because CanHandleRequest returns true with no checks, and does nothing when asked to process it.
 * They differ only in their constructors: DefaultPresenter and P1 offer parameterless, view-only
 * and view-plus-chain-mode forms. P2 to P5 need a view and, when no chain mode is given, pass
 * DoNotChain to the base explicitly.
 */
using MVPChainingFactory.Presenters;
using MVPChainingFactory.View;

namespace MVPChainingFactory.Presenters
{
    public class DefaultPresenter : Presenter
    {
        public DefaultPresenter() {}

        /// <summary>
        /// The view-only form calls base(view), so the chain mode is whatever that base constructor
        /// chooses, not DoNotChain as in P2 to P5.
        /// </summary>
        public DefaultPresenter(IView view) : base(view) { }

        public DefaultPresenter(IView view, PresenterChainMode chainingMode) :
            base(view, chainingMode) { }

        protected override bool CanHandleRequest()
        {
            // Returning true whatever the view or state means this presenter claims every request.
            return true;
        }

        /// <summary>
        /// Left empty, so a request handled here has no effect.
        /// </summary>
        protected override void ProcessRequest()
        {
        }
    }

    public class P5 : Presenter
    {
        public P5(IView view, PresenterChainMode chainMode) : base(view, chainMode)
        {
        }

        /// <summary>
        /// Pins DoNotChain instead of leaving the mode to the base's view-only constructor.
        /// </summary>
        public P5(IView view) : base(view, PresenterChainMode.DoNotChain)
        {
        }

        protected override bool CanHandleRequest()
        {
            return true;
        }

        protected override void ProcessRequest()
        {
        }
    }

    public class P4 : Presenter
    {
        public P4(IView view, PresenterChainMode chainMode) : base(view, chainMode)
        {
        }

        public P4(IView view) : base(view, PresenterChainMode.DoNotChain)
        {
        }

        protected override bool CanHandleRequest()
        {
            return true;
        }

        protected override void ProcessRequest()
        {
        }
    }

    public class P3 : Presenter
    {
        public P3(IView view, PresenterChainMode chainMode) : base(view, chainMode)
        {
        }

        public P3(IView view) : base(view, PresenterChainMode.DoNotChain)
        {
        }

        protected override bool CanHandleRequest()
        {
            return true;
        }

        protected override void ProcessRequest()
        {
        }
    }

    public class P2 : Presenter
    {
        public P2(IView view, PresenterChainMode chainMode) : base(view, chainMode)
        {
        }

        public P2(IView view) : base(view, PresenterChainMode.DoNotChain)
        {
        }

        protected override bool CanHandleRequest()
        {
            return true;
        }

        protected override void ProcessRequest()
        {
        }
    }

    public class P1 : Presenter
    {
        public P1() {}

        /// <summary>
        /// Like DefaultPresenter, this leaves the chain mode to base(view).
        /// </summary>
        public P1(IView view) : base(view) { }

        public P1(IView view, PresenterChainMode chainingMode) :
            base(view, chainingMode) { }

        protected override bool CanHandleRequest()
        {
            return true;
        }

        protected override void ProcessRequest()
        {
        }
    }
}
