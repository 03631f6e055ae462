/*
 * Structs pairing an automation-library IPoint3d with an edge index and two usage flags, or with
 * an angle.
 */
using AstSTEELAUTOMATIONLib;

namespace JointDesignUtils
{
    public struct VertData
    {
        public IPoint3d pt;
        public int nEdgeIndex;
        public bool bUsedNext;
        public bool bUsedPrev;
    }

    public struct Extremes
    {
        public double dAngle;
        public IPoint3d ptExtreme;
    }
}
