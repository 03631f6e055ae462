using System.Collections.Generic;
using AstSTEELAUTOMATIONLib;

namespace JointDesignUtils
{
    /// <summary>
    /// A section contour handed to PlasticModulus, with its section type ("D" round bar, "O" tube,
    /// anything else taken through the strips) and wall thickness.
    /// </summary>
    public class ModuleData
    {
        public readonly IAugPolygon3d contour;
        public readonly string sectionType;
        public readonly double thickness;

        /// <summary>
        /// A contour with no section type and no thickness.
        /// </summary>
        public ModuleData(IAugPolygon3d contour) : this(contour, "", 0)
        {
        }

        public ModuleData(IAugPolygon3d contour, string sectionType, double thickness)
        {
            this.contour = contour;
            this.sectionType = sectionType;
            this.thickness = thickness;
        }
    }

    /// <summary>
    /// Shape and size of one strip of a split contour; the area is that of a Width by Height rectangle.
    /// </summary>
    public struct PolygonData
    {
        public IPoint3d GravityPoint { get; set; }
        public double Radius { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public GeomShape Shape { get; set; }
        public double Area => Width * Height;
    }

    /// <summary>
    /// Orders vertices by x, the order in which SplitPolygon sweeps them.
    /// </summary>
    public class VertDataComparer : IComparer<VertData>
    {
        public int Compare(VertData a, VertData b)
        {
            return a.pt.x.CompareTo(b.pt.x);
        }
    }

    /// <summary>
    /// Orders edges by their height, lowest first.
    /// </summary>
    public class EdgesDataComparer : IComparer<EdgeHeight>
    {
        public int Compare(EdgeHeight a, EdgeHeight b)
        {
            return a.dHeight.CompareTo(b.dHeight);
        }
    }
}
