namespace MVPChainingFactory.Factory
{
	/// <summary>
	/// This enumeration defines the position of the presenters in the chain. If the Position attribute
	/// is set to Position.Head, then the presenter will be inserted at the head of the chain. If
	/// Position.Tail, it will be inserted at the end of the chain. Middle postion indicates that the
	/// presenter position can be determiend by the definition metadata.
	/// </summary>
	public enum Position
	{
		/// <summary>
		/// Middle is 0, so a zeroed or unset Position means the order is left to the ComesAfter
		/// rules.
		/// </summary>
		Middle,
		Head,
		Tail
	}
}
