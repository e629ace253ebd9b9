// Stand-in for the Poly2Tri triangulation library's point and triangle, which the game's copy of its
// advancing-front node holds.
namespace Poly2Tri
{
    public class TriangulationPoint
    {
        public double X;
    }

    public class DelaunayTriangle { }
}
