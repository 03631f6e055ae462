/*
 * Plain data holders and enums shared in the namespace: a start and end value with a list of edge
 * indices, an edge index paired with a height, and small enums for sort order, token kinds, check
 * results and shape kinds.
 */
using System.Collections.Generic;

namespace JointDesignUtils
{
    public struct Area
    {
        public double dStart;
        public double dEnd;
        /// <summary>
        /// The list is a reference, so copying an Area copies only the reference and both copies
        /// share one list; in a default Area it is null.
        /// </summary>
        public List<int> edgesIndices;
    }

    #region enums
    public enum eSortType
    {
        kAscending,
        kDescending
    }

    public enum QType
    {
        Variable,
        Value,
        Operator,
        Function,
        Result,
        Bracket,
        Comma,
        Error
    }

    public enum CheckState
    {
        kOK,
        kNotOK,
        kUnkown
    }

    public enum GeomShape
    {
        kUnknown,
        kCircle,
        kTriangle,   
        kRectangle,
        kOther
    }

    #endregion

    public struct EdgeHeight
    {
        public double dHeight;
        public int nEdgeIndex;
    }
}
