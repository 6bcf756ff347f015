using System.Collections;
using System.Collections.Generic;

namespace MVPChainingFactory.Factory
{
	/// <summary>
	/// This is an ordered list of presenter types. ScanPresenters fills it by insertion, and
	/// BuildPresenterChain walks it from First to Last to link the instances.
	/// </summary>
	public class PresenterSkeletonChain : LinkedList<PresenterSkeleton>
	{
		/// <summary>
		/// Represents an enumerable view of the nodes in the chain.
		/// </summary>
		public IEnumerable<LinkedListNode<PresenterSkeleton>> Nodes
		{
			get
			{
				// The nodes are yielded lazily, so adding or removing nodes while the caller is
				// still enumerating can skip or repeat nodes.
				for(LinkedListNode<PresenterSkeleton> nd = First;nd != null;nd = nd.Next)
					yield return nd;
			}
		}

		/// <summary>
		/// Inserts a <see cref="PresenterSkeleton"/> instance into the
		/// chain analyzing positional and definition based metadata. This method assumes that
		/// the caller has already established whether reference node
		/// is in the collection or not.
		/// </summary>
		/// <param name="referenceNode">The reference node against which the
		/// new node will have its position determined.</param>
		/// <param name="newNode">The new node to insert into the collection</param>
		/// <param name="newNodeBeforeReference">A flag used to determine
		/// whether the new node is compared against the node before or after the reference node</param>
		public virtual void InsertPresenter(LinkedListNode<PresenterSkeleton> referenceNode,
			LinkedListNode<PresenterSkeleton> newNode, bool newNodeBeforeReference)
		{
			// Check for positional metadata
			if (newNode.Value.PresenterPosition == Position.Head)
			{

				// A Head node always goes to the front, whatever the reference node is. If a
				// second Head were allowed it would displace the first, and
				// ValidateHeadOrTailDefinition prevents that.
				AddFirst(newNode);
				return;
			}
			else if (newNode.Value.PresenterPosition == Position.Tail)
			{
				AddLast(newNode);
				return;
			}
			else
			{


				// Check if we need to check to the left or to the right.
				LinkedListNode<PresenterSkeleton> lhs = (newNodeBeforeReference) ? referenceNode.Previous : referenceNode.Next;
				// If the neighbour gives no answer, the node after it is tried once, if there is one.
				Dependency d = Dependency.NotDefined;
				if (lhs != null)
					if ((d = PresenterFactory.IsRDependent(lhs, newNode, false)) == Dependency.NotDefined)
					{
						lhs = lhs.Next;
						if (lhs != null)
							d = PresenterFactory.IsRDependent(lhs, newNode, false);
					}

				// ComesAfter makes the method recurse rightwards from the neighbour, so the node
				// keeps moving right until a rule or the end of the chain stops it.
				if (lhs != null && d == Dependency.ComesAfter)
				{
					InsertPresenter(lhs, newNode, false);
				}

				else if (lhs != null && d == Dependency.ComesBefore)
				{
					AddBefore(lhs, newNode);

				}
				else
				{
					// Default path - no metatada for definition based insertion was found, the
					// new node will be placed on the side of the reference node
					// it was compared against
					if (newNodeBeforeReference)
						AddBefore(referenceNode, newNode);
					else
						AddAfter(referenceNode, newNode);
				}
			}
		}
	}
}
