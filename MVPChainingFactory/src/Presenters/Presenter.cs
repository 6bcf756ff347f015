using MVPChainingFactory.View;

namespace MVPChainingFactory.Presenters
{
	/// <summary>
	/// Define a class for handling requests
	/// Categorization of this class is "handler" as defined
	/// by the GOF design  pattern. This class forms the action of the MVP
	/// design pattern.
	/// </summary>
	public abstract class Presenter
	{
		IView _view;

		#region ctor

		public Presenter(IView view, PresenterChainMode chainMode)
		{
			this._view = view;
			this._chainMode = chainMode;
		}

		/// <summary>
		/// With no mode given, the presenter runs in mode A, so the first presenter that handles a
		/// request also ends the chain.
		/// </summary>
		public Presenter(IView view)
            : this(view, PresenterChainMode.A)
		{}
	
        
		/// <summary>
		/// This ctor exists just mainly for compile-time convenience as
		/// it lets the developer create chains without worrying about passing in
		/// the view instance. He/she will be expected to use the View property
		/// to work with this object for state management.
		/// </summary>
        public Presenter() : this(null) {}

		#endregion

		PresenterChainMode _chainMode;

		public PresenterChainMode ChainMode
		{
			get
			{
				return this._chainMode;
			}

			set
			{
				this._chainMode = value;
			}
		}
		Presenter _next;

		public Presenter Next
		{
			get
			{
				return this._next;
			}

			set
			{
				this._next = value;
			}
		}

		public IView View
		{
			set
			{
				this._view = value;
			}
			get
			{
				return this._view;
			}
		}

		/// <summary>
		/// This is set once ProcessRequest returns and is never reset, so after the first handled
		/// request it stays true for the life of the instance.
		/// </summary>
		bool _hasProcessedRequest = false;

		protected bool HasProcessedRequest
		{
			get
			{
				return this._hasProcessedRequest;
			}
		}

		/// <summary>
		/// HandleRequest calls this before ProcessRequest, and the answer decides whether this
		/// presenter acts at all.
		/// </summary>
		protected abstract bool CanHandleRequest();

		/// <summary>
		/// In mode A, a presenter that handles the request returns without forwarding it. In mode
		/// B, it handles the request and still passes it on. A presenter that cannot handle the
		/// request forwards it in mode A or B. In mode DoNotChain, it never forwards the request.
		/// </summary>
		public virtual void HandleRequest()
		{
			if (this.CanHandleRequest())
			{
				// B mode was designed from the perspective that
				// a Presenter lower on the chain should be able to handle an error
				// occuring in upper chain Presenters
				if (this.ChainMode == PresenterChainMode.A)
				{
					// If ProcessRequest throws, the flag stays unset and the request is not
					// forwarded.
					this.ProcessRequest();

					this._hasProcessedRequest = true;
					return;
				}
				else
				{
					this.ProcessRequest();

					this._hasProcessedRequest = true;
				}
			}

			// Forward the request along the chain
			if (this.Next != null && this.ChainMode != PresenterChainMode.DoNotChain)
				this.Next.HandleRequest();
		}

		protected abstract void ProcessRequest();
	}
}
