/*
 * Holds one node of a doubly linked advancing front, with a null Next or Prev at either end.
 */
namespace Poly2Tri
{
    public class AdvancingFrontNode
	{
		public AdvancingFrontNode Next;
		public AdvancingFrontNode Prev;
		public double Value;
		public TriangulationPoint Point;
		public DelaunayTriangle Triangle;

		public AdvancingFrontNode(TriangulationPoint point)
		{
			Point = point;
            // Value is copied once here, so it goes stale if Point is replaced later.
            Value = point.X;
		}

		public bool HasNext { get { return Next != null; } }
		public bool HasPrev { get { return Prev != null; } }
	}

}
