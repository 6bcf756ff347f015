namespace MVPChainingFactory.Factory
{
	/// <summary>
	/// This enumeration defines a dependency relation for a Presenter. The values used in this
	/// enumeration are only relative to the presence/non-presence of the definition metadata
	/// on the <see cref="PresenterPositionAttribute"/>'s <see cref="PresenterPositionAttribute.ComesAfter"/>
	/// metadata propery.
	/// </summary>
	public enum Dependency
	{
		/// <summary>
		/// Indicates that the presenter does not define a dependency
		/// relation via the PresenterPositionAttribute's ComesAfter. That is, there
		/// is no definition based metadata.
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// Indicates that the presenter should be placed after the 
		/// type defined by the <see cref="PresenterPositionAttribute"/>'s <see cref="PresenterPositionAttribute.ComesAfter"/>
		/// </summary>
		ComesAfter = 1,

		/// <summary>
		/// Indicates that the presenter should be placed before the 
		/// type defined by the <see cref="PresenterPositionAttribute"/>'s <see cref="PresenterPositionAttribute.ComesAfter"/>
		/// </summary>
		ComesBefore = 2
	}
}
