/*
 * Pairs a presenter type with its chain position, forming the value of each node in the skeleton
 * chain that the factory builds and caches.
 */
using System;

namespace MVPChainingFactory.Factory
{

	public class PresenterSkeleton
	{
		private System.Type _presenterType;
		private Position _presenterPosition;

		public PresenterSkeleton(System.Type presenterType, Position positionInChain)
		{
			this._presenterType = presenterType;
			this._presenterPosition = positionInChain;
		}

		public PresenterSkeleton(System.Type presenterType) : this(presenterType,Position.Middle)
		{}

		public Position PresenterPosition
		{
			get
			{
				return this._presenterPosition;
			}
			// Set to Head or Tail by InferRDependentFromPositionMetadata; InsertPresenter reads it
			// to add the node first or last.
			set
			{
				this._presenterPosition = value;
			}
		}

		public System.Type PresenterType
		{
			get
			{
				return this._presenterType;
			}
			set
			{
				this._presenterType = value;
			}
		}
	}

}
