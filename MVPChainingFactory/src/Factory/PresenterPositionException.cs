using System;

namespace MVPChainingFactory.Factory
{
	/// <summary>
	/// This exception occurs when the positional metadata defined by the
	/// PresenterPositionAttribute of the Factory detects multiple occurrences
	/// of the Head or the Tail of the chain. This is done to enforce
	/// the linear requirements for a presenter chain.
	/// </summary>
	public class PresenterPositionException : System.ApplicationException
	{
		private static string _positionCountMesg;

		private static string _positionMesg;

		/// <summary>
		/// The message texts are built once per type. _positionCountMesg extends the base text, so
		/// {0} is the position and {1} is the count.
		/// </summary>
		static PresenterPositionException()
		{
			_positionMesg =
				@"Invalid PresenterPositionAttribute definition.
            Invalid usage of {0}. There can be only one instance each of the attribute marking 
            the Head or Tail of the chain.";

			_positionCountMesg = _positionMesg + " {1} occurrences of {0} were found.";
		}

		public PresenterPositionException(string message) : base(message) {}

		public PresenterPositionException(Position position) : this(string.Format(_positionMesg, position)) {}

		public PresenterPositionException(Position position, int count) : 
			this(string.Format(_positionCountMesg, position, count))
		{}
	}
}
