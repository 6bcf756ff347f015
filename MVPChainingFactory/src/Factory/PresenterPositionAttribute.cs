using System;

namespace MVPChainingFactory.Factory
{

	/// <summary>
	/// This attribute defines the exact position of the presenter in the chain. This
	/// helps the factory to correctly position the freshly instantiated presenter in its 
	/// respective position in the chain. It also overrides any definition based configurations
	/// defined in the <see cref="PresenterPositionAttribute.ComesAfter"/> that will interfere
	/// with the <see cref="PresenterPositionAttribute.PresenterChainPosition"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PresenterPositionAttribute : System.Attribute
	{
		Position _presenterChainPosition;
		/// <summary>
		/// Only one ComesAfter type can be set per presenter. Head and Tail positions are checked
		/// first and override it.
		/// </summary>
		Type _comesAfter;

		/// <summary>
		/// Allows specifying the order in relation to the Presenter type
		/// type specified. This is an optional property. This property provides the
		/// definition based metadata and the factory class will use this to chain the
		/// instantiated presenters. If this does not go along with the positional
		/// metadata defined by the PresenterChainPosition property, it will be ignored.
		/// </summary>
		public Type ComesAfter
		{
			get
			{
				return this._comesAfter;
			}
			set
			{
				this._comesAfter = value;
			}
		}

		public Position PresenterChainPosition
		{
			get
			{
				return this._presenterChainPosition;
			}
			set
			{
				this._presenterChainPosition = value;
			}
		}

		public PresenterPositionAttribute(Position presenterChainPosition, Type comesAfter)
		{
			this._presenterChainPosition = presenterChainPosition;
			this._comesAfter = comesAfter;
		}

		public PresenterPositionAttribute(Position presenterChainPosition) : this(presenterChainPosition,null){}

		/// <summary>
		/// The parameterless form gives Middle with no ComesAfter, which is the same as having no
		/// attribute at all.
		/// </summary>
		public PresenterPositionAttribute() : this(Position.Middle){}
	}
}
