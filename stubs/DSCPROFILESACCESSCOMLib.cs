// Stand-in for the host application's profile database access: a small static table of the
// profiles the example and the tests use, with their catalogue values (lengths in mm), and each
// profile's outline made from its dimensions.
using System;
using System.Collections.Generic;
using AstSTEELAUTOMATIONLib;

namespace DSCPROFILESACCESSCOMLib
{
    /// <summary>
    /// One table row. Shape: "I", "IAsym", "T", "F", "Q" (box), "D" (round bar), "O" (tube); Class
    /// selects the outline: "I", "T", "H"/"Q" (box), "D", "O", anything else a rectangle. Section
    /// values (A, Avz, Iy, Wy, Wypl, Wzpl) are 0 where the table has none.
    /// </summary>
    public record ProfileEntry(string Family, string Name, string Shape, string Class,
        double Height, double TopWidth, double BottomWidth, double WebThickness,
        double TopFlangeThickness, double BottomFlangeThickness, double FilletRadius,
        double A, double Avz, double Iy, double Wy, double Wypl, double Wzpl);

    /// <summary>
    /// A profile's table section values.
    /// </summary>
    public class ProfCalcVal : IProfCalcVal
    {
        private readonly ProfileEntry m_prof;

        public ProfCalcVal(ProfileEntry entry)
        {
            m_prof = entry;
        }

        public double a => m_prof.A;
        public double Avz => m_prof.Avz;
        public double Iy => m_prof.Iy;
        public double wy => m_prof.Wy;
        public double Wypl => m_prof.Wypl;
        public double Wzpl => m_prof.Wzpl;
    }

    /// <summary>
    /// A profile loaded by family and name from the table.
    /// </summary>
    public class ProfType : IProfType
    {
        private static readonly List<ProfileEntry> m_aTable = new()
        {
            new("IPE", "IPE 300", "I", "I", 300, 150, 150, 7.1, 10.7, 10.7, 15, 5381, 2568, 83.56e6, 557.1e3, 628.4e3, 125.2e3),
            new("HEA", "HEA 200", "I", "I", 190, 200, 200, 6.5, 10, 10, 18, 5383, 1808, 36.92e6, 388.6e3, 429.5e3, 203.8e3),
            new("RHS", "RHS 200x100x8", "Q", "H", 200, 100, 100, 8, 8, 8, 8, 4480, 2987, 22.34e6, 223.4e3, 282e3, 172e3),
            new("T", "T 100", "T", "T", 100, 100, 11, 11, 11, 0, 11, 2090, 0, 1.79e6, 24.6e3, 0, 0),
            new("FL", "FL 100x10", "F", "F", 100, 10, 10, 10, 10, 10, 0, 1000, 0, 833.3e3, 16.67e3, 25e3, 2.5e3),
            new("RD", "RD 20", "D", "D", 20, 20, 20, 10, 10, 10, 0, 314.2, 0, 7854, 785.4, 1333, 1333),
            new("CHS", "CHS 168.3x8", "O", "O", 168.3, 168.3, 168.3, 8, 8, 8, 0, 4029, 2565, 12.97e6, 154.2e3, 205.7e3, 205.7e3),
            new("WI", "WI 400x200x10x15", "I", "I", 400, 200, 200, 10, 15, 15, 0, 0, 0, 0, 0, 0, 0),
        };

        private ProfileEntry m_prof;

        /// <summary>
        /// Adds a profile to the table (a later entry of the same family and name is found first).
        /// </summary>
        public static void AddProfile(ProfileEntry entry)
        {
            m_aTable.Insert(0, entry);
        }

        public void createProfType(string sFamily, string sName)
        {
            m_prof = m_aTable.Find(e => e.Family == sFamily && e.Name == sName);
        }

        /// <summary>
        /// 1 when createProfType found the profile, else 0.
        /// </summary>
        public int existsInDatabase()
        {
            return m_prof != null ? 1 : 0;
        }

        public string getRunname()
        {
            return m_prof?.Name ?? "";
        }

        public void getSectionShape(out string sShape)
        {
            sShape = m_prof?.Shape ?? "";
        }

        public void getSectionClass(out string sClass, out string sFamily, out string sName)
        {
            sClass = m_prof?.Class ?? "";
            sFamily = m_prof?.Family ?? "";
            sName = m_prof?.Name ?? "";
        }

        /// <summary>
        /// A dimension of the profile; the point is ignored (the profile is prismatic).
        /// </summary>
        public double getGeometricalDataAtPoint(eProfCommonData data, IPoint3d point)
        {
            ProfileEntry e = m_prof;
            switch (data)
            {
                case eProfCommonData.kHeight: return e.Height;
                case eProfCommonData.kFilletRadius: return e.FilletRadius;
                case eProfCommonData.kTopWidth: return e.TopWidth;
                case eProfCommonData.kBottomWidth: return e.BottomWidth;
                case eProfCommonData.kTopFlangeThickness: return e.TopFlangeThickness;
                case eProfCommonData.kBottomFlangeThickness: return e.BottomFlangeThickness;
                case eProfCommonData.kWebThickness:
                case eProfCommonData.eProfCommonData_Prof_tw: return e.WebThickness;
                case eProfCommonData.eProfCommonData_Prof_bw: return e.Height - e.TopFlangeThickness - e.BottomFlangeThickness;
                default: return 0;
            }
        }

        public IProfCalcVal getDSTVValues()
        {
            return new ProfCalcVal(m_prof);
        }

        public IProfCalcVal getStructuralDataInfo()
        {
            return new ProfCalcVal(m_prof);
        }

        /// <summary>
        /// The outer outline in profile coordinates (x across the width, y up the height, centre at
        /// the origin, z = 0): I 12 vertices, T 8, box and bar rectangles, round sections circles.
        /// </summary>
        public IAugPolygon3d getOutline()
        {
            ProfileEntry e = m_prof;
            double dfH = e.Height / 2, dfBt = e.TopWidth / 2, dfBb = e.BottomWidth / 2, dfTw = e.WebThickness / 2;
            double dfYt = dfH - e.TopFlangeThickness, dfYb = -dfH + e.BottomFlangeThickness;
            switch (e.Class)
            {
                case "I":
                    return Polygon(-dfBb, -dfH, dfBb, -dfH, dfBb, dfYb, dfTw, dfYb, dfTw, dfYt, dfBt, dfYt,
                        dfBt, dfH, -dfBt, dfH, -dfBt, dfYt, -dfTw, dfYt, -dfTw, dfYb, -dfBb, dfYb);
                case "T":
                    return Polygon(-dfTw, -dfH, dfTw, -dfH, dfTw, dfYt, dfBt, dfYt, dfBt, dfH, -dfBt, dfH, -dfBt, dfYt, -dfTw, dfYt);
                case "D":
                case "O":
                    return Circle(dfH);
                default:
                    return Polygon(-dfBt, -dfH, dfBt, -dfH, dfBt, dfH, -dfBt, dfH);
            }
        }

        /// <summary>
        /// The outline of the hollow of a box or tube (corner radii ignored); null for a solid section.
        /// </summary>
        public IAugPolygon3d getInnerOutline()
        {
            ProfileEntry e = m_prof;
            double dfX = e.TopWidth / 2 - e.WebThickness;
            switch (e.Class)
            {
                case "H":
                case "Q":
                    return Polygon(-dfX, e.Height / 2 - e.TopFlangeThickness, -dfX, -e.Height / 2 + e.BottomFlangeThickness,
                        dfX, -e.Height / 2 + e.BottomFlangeThickness, dfX, e.Height / 2 - e.TopFlangeThickness);
                case "O":
                    return Circle(e.Height / 2 - e.WebThickness);
                default:
                    return null;
            }
        }

        /// <summary>
        /// A polygon of straight edges through the given (x, y) pairs, at z = 0.
        /// </summary>
        public static IAugPolygon3d Polygon(params double[] aCoords)
        {
            IAugPolygon3d poly = new DSCGEOMCOMLib.AugPolygon3d();
            for (int i = 0; i < aCoords.Length; i += 2)
                poly.AppendVertex(Beam.NewPoint(aCoords[i], aCoords[i + 1], 0));
            return poly;
        }

        /// <summary>
        /// A full circle: one vertex whose edge is an arc about the origin.
        /// </summary>
        public static IAugPolygon3d Circle(double dfRadius)
        {
            IVertexInfo info = new DSCGEOMCOMLib.vertexInfo();
            IVector3d vNormal = new DSCGEOMCOMLib.Vector3d();
            vNormal.Create(0, 0, 1);
            info.Type = eVertexInfoType.kArc;
            info.Center = Beam.NewPoint(0, 0, 0);
            info.Normal = vNormal;
            info.Radius = dfRadius;
            IAugPolygon3d poly = new DSCGEOMCOMLib.AugPolygon3d();
            poly.AppendNewVertex(Beam.NewPoint(dfRadius, 0, 0), info);
            return poly;
        }
    }
}
