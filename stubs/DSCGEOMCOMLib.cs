// Stand-in for the geometry library (DSCGEOMCOMLib) of the host application: points, vectors, planes,
// lines, coordinate systems, affine matrices and closed polygons with straight and arc edges. The
// classes implement the geometry interfaces declared in AstSTEELAUTOMATIONLib. Polygons are measured in
// the XY plane (callers move them into a plane parallel to XY first); boolean operations go through
// Clipper2, with arcs replaced by short chords.
using System;
using System.Collections.Generic;
using AstSTEELAUTOMATIONLib;
using Clipper2Lib;

namespace DSCGEOMCOMLib
{
    /// <summary>
    /// A point in space.
    /// </summary>
    public class Point3d : IPoint3d
    {
        private double m_dfX, m_dfY, m_dfZ;

        public double x { get => m_dfX; set => m_dfX = value; }
        public double y { get => m_dfY; set => m_dfY = value; }
        public double z { get => m_dfZ; set => m_dfZ = value; }

        public void Create(double dfX, double dfY, double dfZ)
        {
            m_dfX = dfX;
            m_dfY = dfY;
            m_dfZ = dfZ;
        }

        public double DistanceTo(IPoint3d pt) => Subtract(pt).Length;

        public void setFrom(IPoint3d pt) => Create(pt.x, pt.y, pt.z);

        public void TransformBy(IMatrix3d mat) => ((Matrix3d)mat).Apply(this);

        public IVector3d Subtract(IPoint3d pt)
        {
            Vector3d v = new();
            v.Create(m_dfX - pt.x, m_dfY - pt.y, m_dfZ - pt.z);
            return v;
        }

        public void Add(IVector3d vect) => Create(m_dfX + vect.x, m_dfY + vect.y, m_dfZ + vect.z);

        public void orthoProject(IPlane pl)
        {
            plane p = (plane)pl;
            double dfDist = Subtract(p.Origin).DotProduct(p.Normal);
            Create(m_dfX - dfDist * p.Normal.x, m_dfY - dfDist * p.Normal.y, m_dfZ - dfDist * p.Normal.z);
        }
    }

    /// <summary>
    /// A vector; Multiply and TransformBy change it in place.
    /// </summary>
    public class Vector3d : IVector3d
    {
        private double m_dfX, m_dfY, m_dfZ;

        public double x { get => m_dfX; set => m_dfX = value; }
        public double y { get => m_dfY; set => m_dfY = value; }
        public double z { get => m_dfZ; set => m_dfZ = value; }
        public double Length => Math.Sqrt(DotProduct(this));

        public void Create(double dfX, double dfY, double dfZ)
        {
            m_dfX = dfX;
            m_dfY = dfY;
            m_dfZ = dfZ;
        }

        public void Multiply(double dfValue) => Create(m_dfX * dfValue, m_dfY * dfValue, m_dfZ * dfValue);

        public double DotProduct(IVector3d vect) => m_dfX * vect.x + m_dfY * vect.y + m_dfZ * vect.z;

        public double GetAngleWithReference(IVector3d vect, IVector3d reference)
        {
            Vector3d vCross = Cross(vect);
            double dfAngle = Math.Atan2(vCross.DotProduct(reference) / reference.Length, DotProduct(vect));
            if (dfAngle < 0)
            {
                dfAngle += 2 * Math.PI;
            }
            return dfAngle >= 2 * Math.PI ? 0 : dfAngle;
        }

        public bool IsPerpendicularToTol(IVector3d vect, double tol) => Math.Abs(DotProduct(vect)) <= tol * Length * vect.Length;

        public bool IsParallelTo(IVector3d vect, double tol) => Cross(vect).Length <= tol * Length * vect.Length;

        /// <summary>
        /// Applies the matrix's linear part (no translation).
        /// </summary>
        public void TransformBy(IMatrix3d mat) => ((Matrix3d)mat).Apply(this);

        private Vector3d Cross(IVector3d v)
        {
            Vector3d vRes = new();
            vRes.Create(m_dfY * v.z - m_dfZ * v.y, m_dfZ * v.x - m_dfX * v.z, m_dfX * v.y - m_dfY * v.x);
            return vRes;
        }
    }

    /// <summary>
    /// A 4x4 affine matrix acting on column vectors (world = M · local). New: the identity. Build one
    /// from an origin and axes through CS3d (set Origin and the axes, then read CS3d.Matrix3d).
    /// </summary>
    public class Matrix3d : IMatrix3d
    {
        private readonly double[,] m_adfM = new double[4, 4];

        public Matrix3d()
        {
            for (int i = 0; i < 4; i++)
            {
                m_adfM[i, i] = 1;
            }
        }

        /// <summary>
        /// The matrix whose columns are the three axes and the origin.
        /// </summary>
        internal Matrix3d(IPoint3d ptOrigin, IVector3d vX, IVector3d vY, IVector3d vZ) : this()
        {
            double[][] aadfCols = [[vX.x, vX.y, vX.z], [vY.x, vY.y, vY.z], [vZ.x, vZ.y, vZ.z], [ptOrigin.x, ptOrigin.y, ptOrigin.z]];
            for (int c = 0; c < 4; c++)
            {
                for (int r = 0; r < 3; r++)
                {
                    m_adfM[r, c] = aadfCols[c][r];
                }
            }
        }

        /// <summary>
        /// The determinant of the linear part.
        /// </summary>
        internal double Determinant => m_adfM[0, 0] * (m_adfM[1, 1] * m_adfM[2, 2] - m_adfM[1, 2] * m_adfM[2, 1])
                                     - m_adfM[0, 1] * (m_adfM[1, 0] * m_adfM[2, 2] - m_adfM[1, 2] * m_adfM[2, 0])
                                     + m_adfM[0, 2] * (m_adfM[1, 0] * m_adfM[2, 1] - m_adfM[1, 1] * m_adfM[2, 0]);

        public IMatrix3d Inverse
        {
            get
            {
                // The inverse's linear part is the adjugate over the determinant; its translation
                // is minus that times this translation.
                Matrix3d matInv = new();
                double dfDet = Determinant;
                for (int r = 0; r < 3; r++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        int r1 = (c + 1) % 3, r2 = (c + 2) % 3, c1 = (r + 1) % 3, c2 = (r + 2) % 3;
                        matInv.m_adfM[r, c] = (m_adfM[r1, c1] * m_adfM[r2, c2] - m_adfM[r1, c2] * m_adfM[r2, c1]) / dfDet;
                    }
                }
                for (int r = 0; r < 3; r++)
                {
                    matInv.m_adfM[r, 3] = -(matInv.m_adfM[r, 0] * m_adfM[0, 3] + matInv.m_adfM[r, 1] * m_adfM[1, 3] + matInv.m_adfM[r, 2] * m_adfM[2, 3]);
                }
                return matInv;
            }
        }

        /// <summary>
        /// Transforms the point in place.
        /// </summary>
        internal void Apply(IPoint3d pt)
        {
            (double x, double y, double z) = Map(pt.x, pt.y, pt.z, 1);
            pt.Create(x, y, z);
        }

        /// <summary>
        /// Transforms the vector in place, without the translation.
        /// </summary>
        internal void Apply(IVector3d v)
        {
            (double x, double y, double z) = Map(v.x, v.y, v.z, 0);
            v.Create(x, y, z);
        }

        private (double, double, double) Map(double x, double y, double z, double w) =>
            (m_adfM[0, 0] * x + m_adfM[0, 1] * y + m_adfM[0, 2] * z + m_adfM[0, 3] * w,
             m_adfM[1, 0] * x + m_adfM[1, 1] * y + m_adfM[1, 2] * z + m_adfM[1, 3] * w,
             m_adfM[2, 0] * x + m_adfM[2, 1] * y + m_adfM[2, 2] * z + m_adfM[2, 3] * w);
    }

    /// <summary>
    /// A plane through a point with a unit normal.
    /// </summary>
#pragma warning disable CS8981 // the library names this class in lower case
    public class plane : IPlane
#pragma warning restore CS8981
    {
        private readonly Point3d m_ptOrigin = new();
        private readonly Vector3d m_vNormal = new();

        public IPoint3d Origin => m_ptOrigin;
        public IVector3d Normal => m_vNormal;

        public void CreateFromPointAndNormal(IPoint3d point, IVector3d normal)
        {
            m_ptOrigin.setFrom(point);
            m_vNormal.Create(normal.x, normal.y, normal.z);
            m_vNormal.Multiply(1 / m_vNormal.Length);
        }

        /// <summary>
        /// The unsigned distance from the point to the plane.
        /// </summary>
        public double get_DistanceTo(IPoint3d point) => Math.Abs(point.Subtract(m_ptOrigin).DotProduct(m_vNormal));
    }

    /// <summary>
    /// An unbounded line through Origin along Direction.
    /// </summary>
    public class Line3d : ILine3d
    {
        private readonly Point3d m_ptOrigin = new();
        private readonly Vector3d m_vDirection = new();

        public IPoint3d Origin => m_ptOrigin;
        public IVector3d Direction => m_vDirection;

        public void CreateFromVectorAndPoint(IPoint3d point, IVector3d direction)
        {
            m_ptOrigin.setFrom(point);
            m_vDirection.Create(direction.x, direction.y, direction.z);
        }

        public void CreateFromPoints(IPoint3d pt1, IPoint3d pt2) => CreateFromVectorAndPoint(pt1, pt2.Subtract(pt1));
    }

    /// <summary>
    /// A coordinate system, the world's when new. The setters copy; the getters return the CS's own
    /// objects.
    /// </summary>
    public class CS3d : ICS3d
    {
        private readonly Point3d m_ptOrigin = new();
        private readonly Vector3d m_vX = new(), m_vY = new(), m_vZ = new();

        public CS3d()
        {
            m_vX.Create(1, 0, 0);
            m_vY.Create(0, 1, 0);
            m_vZ.Create(0, 0, 1);
        }

        public IPoint3d Origin { get => m_ptOrigin; set => m_ptOrigin.setFrom(value); }
        public IVector3d XAxis { get => m_vX; set => m_vX.Create(value.x, value.y, value.z); }
        public IVector3d YAxis { get => m_vY; set => m_vY.Create(value.x, value.y, value.z); }
        public IVector3d ZAxis { get => m_vZ; set => m_vZ.Create(value.x, value.y, value.z); }

        /// <summary>
        /// Maps coordinates in this CS to the world's.
        /// </summary>
        public IMatrix3d Matrix3d => new Matrix3d(m_ptOrigin, m_vX, m_vY, m_vZ);

        /// <summary>
        /// Turns the X and Y axes counter-clockwise about the Z axis.
        /// </summary>
        public void RotateCSAroundZ(double dfAngle)
        {
            double dfCos = Math.Cos(dfAngle), dfSin = Math.Sin(dfAngle);
            double[] adfX = [m_vX.x, m_vX.y, m_vX.z];
            m_vX.Create(dfCos * adfX[0] + dfSin * m_vY.x, dfCos * adfX[1] + dfSin * m_vY.y, dfCos * adfX[2] + dfSin * m_vY.z);
            m_vY.Create(-dfSin * adfX[0] + dfCos * m_vY.x, -dfSin * adfX[1] + dfCos * m_vY.y, -dfSin * adfX[2] + dfCos * m_vY.z);
        }
    }

    /// <summary>
    /// An axis-aligned box; empty (both points at the origin) until points are added.
    /// </summary>
    public class Extents : IExtents
    {
        private readonly Point3d m_ptMin = new(), m_ptMax = new();
        private bool m_bEmpty = true;

        public IPoint3d MinPoint => m_ptMin;
        public IPoint3d MaxPoint => m_ptMax;

        public void ExtendByPoints(IPoint3dArray points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                Extend(points[i].x, points[i].y, points[i].z);
            }
        }

        internal void Extend(double dfX, double dfY, double dfZ)
        {
            if (m_bEmpty)
            {
                m_ptMin.Create(dfX, dfY, dfZ);
                m_ptMax.Create(dfX, dfY, dfZ);
                m_bEmpty = false;
                return;
            }
            m_ptMin.Create(Math.Min(m_ptMin.x, dfX), Math.Min(m_ptMin.y, dfY), Math.Min(m_ptMin.z, dfZ));
            m_ptMax.Create(Math.Max(m_ptMax.x, dfX), Math.Max(m_ptMax.y, dfY), Math.Max(m_ptMax.z, dfZ));
        }
    }

    /// <summary>
    /// The edge that starts at a vertex: straight (when new), or an arc about Center turning
    /// counter-clockwise about Normal. Center and Normal return the info's own objects; their setters
    /// copy.
    /// </summary>
    public class vertexInfo : IVertexInfo
    {
        private eVertexInfoType m_eType = eVertexInfoType.kStraight;
        private readonly Point3d m_ptCenter = new();
        private readonly Vector3d m_vNormal = new();
        private double m_dfRadius;

        public vertexInfo()
        {
            m_vNormal.Create(0, 0, 1);
        }

        public eVertexInfoType Type { get => m_eType; set => m_eType = value; }
        public IPoint3d Center { get => m_ptCenter; set => m_ptCenter.setFrom(value); }
        public IVector3d Normal { get => m_vNormal; set => m_vNormal.Create(value.x, value.y, value.z); }
        public double Radius { get => m_dfRadius; set => m_dfRadius = value; }

        public void setFrom(IVertexInfo info)
        {
            m_eType = info.Type;
            Center = info.Center;
            Normal = info.Normal;
            m_dfRadius = info.Radius;
        }

        /// <summary>
        /// Moves the centre and turns the normal; a mirroring matrix flips the normal so that the arc
        /// keeps its points.
        /// </summary>
        public void TransformBy(IMatrix3d mat)
        {
            m_ptCenter.TransformBy(mat);
            m_vNormal.TransformBy(mat);
            if (((Matrix3d)mat).Determinant < 0)
            {
                m_vNormal.Multiply(-1);
            }
        }
    }

    /// <summary>
    /// A list of points; Add stores the object given.
    /// </summary>
    public class Point3dArray : IPoint3dArray
    {
        internal readonly List<IPoint3d> m_aItems = [];

        public int Count => m_aItems.Count;
        public IPoint3d this[int index] => m_aItems[index];
        public void Add(IPoint3d point) => m_aItems.Add(point);
    }

    /// <summary>
    /// A list of vertex infos; Add stores the object given.
    /// </summary>
    public class VertexInfoArray : IVertexInfoArray
    {
        internal readonly List<IVertexInfo> m_aItems = [];

        public int Count => m_aItems.Count;
        public IVertexInfo this[int index] => m_aItems[index];
        public void Add(IVertexInfo info) => m_aItems.Add(info);
    }

    /// <summary>
    /// A list of polygons; Add stores the object given.
    /// </summary>
    public class AugPolygonsArray : IAugPolygonsArray
    {
        internal readonly List<IAugPolygon3d> m_aItems = [];

        public int Count => m_aItems.Count;
        public IAugPolygon3d this[int index] => m_aItems[index];
        public void Add(IAugPolygon3d polygon) => m_aItems.Add(polygon);
    }

    /// <summary>
    /// A closed polygon: the vertices in the order appended, each with the info of the edge that starts
    /// at it and runs to the next vertex (the last edge closes to the first). One vertex with an arc
    /// is a full circle. Measures are taken in the XY plane.
    /// </summary>
    public class AugPolygon3d : IAugPolygon3d
    {
        private const double s_dfTol = 1e-9;
        private const int s_nPrecision = 6;
        private static readonly double[] s_adfGaussX = [-0.9061798459386640, -0.5384693101056831, 0, 0.5384693101056831, 0.9061798459386640];
        private static readonly double[] s_adfGaussW = [0.2369268850561891, 0.4786286704993665, 0.5688888888888889, 0.4786286704993665, 0.2369268850561891];

        private Point3dArray m_aPts = new();
        private VertexInfoArray m_aInfos = new();

        /// <summary>
        /// One edge in XY: a segment from A to B, or an arc about C with radius R from angle A0 turning
        /// by Sweep (signed, counter-clockwise positive).
        /// </summary>
        private struct Edge
        {
            public bool bArc;
            public double dfXa, dfYa, dfXb, dfYb, dfCx, dfCy, dfR, dfA0, dfSweep;

            /// <summary>
            /// The point at t in [0, 1] along the edge and dy/dt there.
            /// </summary>
            public readonly (double, double, double) At(double t)
            {
                if (!bArc)
                {
                    return (dfXa + t * (dfXb - dfXa), dfYa + t * (dfYb - dfYa), dfYb - dfYa);
                }
                double dfAngle = dfA0 + t * dfSweep;
                return (dfCx + dfR * Math.Cos(dfAngle), dfCy + dfR * Math.Sin(dfAngle), dfR * Math.Cos(dfAngle) * dfSweep);
            }

            /// <summary>
            /// Whether the direction at this angle from the centre lies on the arc.
            /// </summary>
            public readonly bool Covers(double dfAngle)
            {
                double dfDelta = (dfSweep >= 0 ? dfAngle - dfA0 : dfA0 - dfAngle) % (2 * Math.PI);
                dfDelta = dfDelta < 0 ? dfDelta + 2 * Math.PI : dfDelta;
                return dfDelta <= Math.Abs(dfSweep) + s_dfTol || dfDelta >= 2 * Math.PI - s_dfTol;
            }

            /// <summary>
            /// Pieces the edge is cut into: one for a segment, one per degrees for an arc.
            /// </summary>
            public readonly int Pieces(double dfDegrees) => bArc ? (int)Math.Ceiling(Math.Abs(dfSweep) * 180 / Math.PI / dfDegrees) : 1;
        }

        public ePolyValidity Validity
        {
            get
            {
                int n = m_aPts.Count;
                bool bValid = n >= 3 ? Area > s_dfTol : n == 1 && m_aInfos[0].Type == eVertexInfoType.kArc;
                return bValid ? ePolyValidity.kPolyValid : ePolyValidity.kPolyInvalid;
            }
        }

        /// <summary>
        /// The enclosed area, positive whatever the winding; arcs are exact.
        /// </summary>
        public double Area => m_aPts.Count == 0 ? 0 : Integrals()[0];

        /// <summary>
        /// The bounding box of the vertices and of the arcs' axis extremes.
        /// </summary>
        public IExtents Extents
        {
            get
            {
                Extents ext = new();
                for (int i = 0; i < m_aPts.Count; i++)
                {
                    IPoint3d pt = m_aPts[i];
                    ext.Extend(pt.x, pt.y, pt.z);
                    Edge e = GetEdge(i);
                    for (int k = 0; e.bArc && k < 4; k++)
                    {
                        if (e.Covers(k * Math.PI / 2))
                        {
                            ext.Extend(e.dfCx + e.dfR * Math.Cos(k * Math.PI / 2), e.dfCy + e.dfR * Math.Sin(k * Math.PI / 2), pt.z);
                        }
                    }
                }
                return ext;
            }
        }

        public IPoint3dArray Vertices => m_aPts;
        public IVertexInfoArray VertexInfos => m_aInfos;

        /// <summary>
        /// Makes this polygon a deep copy of the other.
        /// </summary>
        public void setFrom(IAugPolygon3d polygon)
        {
            AugPolygon3d polyCopy = new();
            for (int i = 0; i < polygon.Vertices.Count; i++)
            {
                polyCopy.AppendNewVertex(polygon.Vertices[i], polygon.VertexInfos[i]);
            }
            m_aPts = polyCopy.m_aPts;
            m_aInfos = polyCopy.m_aInfos;
        }

        /// <summary>
        /// Makes this polygon the union of itself and the others, with straight edges. Holes of the
        /// union are dropped and, if it falls into several pieces, only the largest is kept.
        /// </summary>
        public void AddPolygons(IAugPolygonsArray polygons)
        {
            PathsD aSubject = [];
            if (m_aPts.Count > 0)
            {
                aSubject.Add(ToPath());
            }
            for (int i = 0; i < polygons.Count; i++)
            {
                aSubject.Add(((AugPolygon3d)polygons[i]).ToPath());
            }
            double dfZ = m_aPts.Count > 0 ? m_aPts[0].z : polygons.Count > 0 ? polygons[0].Vertices[0].z : 0;
            AugPolygonsArray aPieces = ToPolygons(Clipper.Union(aSubject, [], FillRule.NonZero, s_nPrecision), dfZ);
            setFrom(aPieces.Count > 0 ? aPieces[0] : new AugPolygon3d());
        }

        public void TransformBy(IMatrix3d mat)
        {
            for (int i = 0; i < m_aPts.Count; i++)
            {
                m_aPts[i].TransformBy(mat);
                ((vertexInfo)m_aInfos[i]).TransformBy(mat);
            }
        }

        /// <summary>
        /// Appends a copy of the vertex with a straight edge.
        /// </summary>
        public void AppendVertex(IPoint3d vertex) => AppendNewVertex(vertex, new vertexInfo());

        /// <summary>
        /// Appends copies of the vertex and of its edge's info.
        /// </summary>
        public void AppendNewVertex(IPoint3d vertex, IVertexInfo info)
        {
            Point3d pt = new();
            pt.setFrom(vertex);
            vertexInfo vi = new();
            vi.setFrom(info);
            m_aPts.Add(pt);
            m_aInfos.Add(vi);
        }

        /// <summary>
        /// Drops consecutive duplicate vertices and the closing duplicate of the first vertex (each
        /// vertex whose edge has no length goes, with that edge's info).
        /// </summary>
        public void Reinitialize(bool bChangeVertexAllowed)
        {
            for (int i = m_aPts.Count - 1; i >= 0 && m_aPts.Count > 1; i--)
            {
                if (m_aPts[i].DistanceTo(m_aPts[(i + 1) % m_aPts.Count]) < s_dfTol)
                {
                    m_aPts.m_aItems.RemoveAt(i);
                    m_aInfos.m_aItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// The pieces of this polygon outside the other, largest first, with straight edges; holes
        /// are dropped.
        /// </summary>
        public IAugPolygonsArray Subtract(IAugPolygon3d polygon, double tol)
        {
            return ToPolygons(Clipper.Difference([ToPath()], [((AugPolygon3d)polygon).ToPath()], FillRule.NonZero, s_nPrecision), FirstZ());
        }

        /// <summary>
        /// The pieces of this polygon on the left of the line through the polyline's first and last
        /// vertices, then those on its right.
        /// </summary>
        public IAugPolygonsArray SeparateByPolyline(IAugPolyline3d polyline, double tol)
        {
            IPoint3dArray aLine = ((AugPolyline3d)polyline).Points;
            IPoint3d pt1 = aLine[0], pt2 = aLine[aLine.Count - 1];
            Extents ext = (Extents)Extents;
            ext.Extend(pt1.x, pt1.y, 0);
            ext.Extend(pt2.x, pt2.y, 0);
            // Boxes reaching well past the polygon and the line stand for the two half-planes.
            double dfSize = 2 * (ext.MaxPoint.x - ext.MinPoint.x + ext.MaxPoint.y - ext.MinPoint.y) + 1;
            double dfLen = Math.Sqrt((pt2.x - pt1.x) * (pt2.x - pt1.x) + (pt2.y - pt1.y) * (pt2.y - pt1.y));
            double ux = (pt2.x - pt1.x) / dfLen * dfSize, uy = (pt2.y - pt1.y) / dfLen * dfSize;
            AugPolygonsArray aResult = new();
            foreach (int nSide in new[] { 1, -1 })
            {
                PathD box = [new PointD(pt1.x - ux, pt1.y - uy), new PointD(pt2.x + ux, pt2.y + uy),
                             new PointD(pt2.x + ux - nSide * uy, pt2.y + uy + nSide * ux), new PointD(pt1.x - ux - nSide * uy, pt1.y - uy + nSide * ux)];
                aResult.m_aItems.AddRange(ToPolygons(Clipper.Intersect([ToPath()], [box], FillRule.NonZero, s_nPrecision), FirstZ()).m_aItems);
            }
            return aResult;
        }

        /// <summary>
        /// The points where the unbounded line (a Line3d) crosses the edges, arcs included, each
        /// point once; they carry the z of the first vertex.
        /// </summary>
        public IPoint3dArray IntersectWithCurve(ICurve3d curve)
        {
            Line3d line = (Line3d)curve;
            double px = line.Origin.x, py = line.Origin.y, dx = line.Direction.x, dy = line.Direction.y;
            Point3dArray aResult = new();
            List<(double, double)> aHits = [];
            for (int i = 0; i < m_aPts.Count; i++)
            {
                Edge e = GetEdge(i);
                if (!e.bArc)
                {
                    double ex = e.dfXb - e.dfXa, ey = e.dfYb - e.dfYa, dfDen = ex * dy - ey * dx;
                    if (Math.Abs(dfDen) < s_dfTol * Math.Sqrt((ex * ex + ey * ey) * (dx * dx + dy * dy)))
                    {
                        continue;
                    }
                    double t = ((px - e.dfXa) * dy - (py - e.dfYa) * dx) / dfDen;
                    if (t >= -s_dfTol && t <= 1 + s_dfTol)
                    {
                        aHits.Add((e.dfXa + t * ex, e.dfYa + t * ey));
                    }
                    continue;
                }
                double dfLen = Math.Sqrt(dx * dx + dy * dy), ux = dx / dfLen, uy = dy / dfLen;
                double fx = px - e.dfCx, fy = py - e.dfCy, b = fx * ux + fy * uy;
                double dfDisc = b * b - (fx * fx + fy * fy - e.dfR * e.dfR);
                if (dfDisc < -s_dfTol * e.dfR * e.dfR)
                {
                    continue;
                }
                foreach (double s in new[] { -b - Math.Sqrt(Math.Max(dfDisc, 0)), -b + Math.Sqrt(Math.Max(dfDisc, 0)) })
                {
                    double qx = px + s * ux, qy = py + s * uy;
                    if (e.Covers(Math.Atan2(qy - e.dfCy, qx - e.dfCx)))
                    {
                        aHits.Add((qx, qy));
                    }
                }
            }
            foreach ((double qx, double qy) in aHits)
            {
                bool bKnown = aResult.m_aItems.Exists(pt => Math.Abs(pt.x - qx) + Math.Abs(pt.y - qy) < 1e-7);
                if (!bKnown)
                {
                    Point3d pt = new();
                    pt.Create(qx, qy, FirstZ());
                    aResult.Add(pt);
                }
            }
            return aResult;
        }

        /// <summary>
        /// The centroid (at the first vertex's z); sets dfArea to the positive area.
        /// </summary>
        public IPoint3d GetGravityCenter(ref double dfArea)
        {
            GetMomentsOfInertia(out _, out _, out _, out IPoint3d ptGravity);
            dfArea = Area;
            return ptGravity;
        }

        public void GetMomentsOfInertia(out double dIxx, out double dIyy, out double dIxy, out IPoint3d ptGravity)
        {
            Point3d pt = new();
            ptGravity = pt;
            dIxx = dIyy = dIxy = 0;
            if (m_aPts.Count == 0)
            {
                return;
            }
            double[] adf = Integrals();
            pt.setFrom(m_aPts[0]);
            if (adf[0] == 0)
            {
                return;
            }
            double cx = adf[1] / adf[0], cy = adf[2] / adf[0];
            pt.Create(pt.x + cx, pt.y + cy, pt.z);
            dIxx = adf[4] - adf[0] * cy * cy;
            dIyy = adf[3] - adf[0] * cx * cx;
            dIxy = adf[5] - adf[0] * cx * cy;
        }

        private double FirstZ() => m_aPts.Count > 0 ? m_aPts[0].z : 0;

        /// <summary>
        /// Edge i in XY.
        /// </summary>
        private Edge GetEdge(int i)
        {
            IPoint3d ptA = m_aPts[i], ptB = m_aPts[(i + 1) % m_aPts.Count];
            IVertexInfo vi = m_aInfos[i];
            Edge e = new() { dfXa = ptA.x, dfYa = ptA.y, dfXb = ptB.x, dfYb = ptB.y, bArc = vi.Type == eVertexInfoType.kArc };
            if (e.bArc)
            {
                e.dfCx = vi.Center.x;
                e.dfCy = vi.Center.y;
                double ux = ptA.x - e.dfCx, uy = ptA.y - e.dfCy, wx = ptB.x - e.dfCx, wy = ptB.y - e.dfCy;
                e.dfR = Math.Sqrt(ux * ux + uy * uy);
                e.dfA0 = Math.Atan2(uy, ux);
                // The turn from A to B about the normal, in (0, 2π]; coinciding ends make a full turn.
                double dfSign = vi.Normal.z < 0 ? -1 : 1;
                double dfSweep = dfSign * Math.Atan2(ux * wy - uy * wx, ux * wx + uy * wy);
                dfSweep = dfSweep < 0 ? dfSweep + 2 * Math.PI : dfSweep;
                dfSweep = Math.Abs(ux - wx) + Math.Abs(uy - wy) < s_dfTol ? 2 * Math.PI : dfSweep;
                e.dfSweep = dfSign * dfSweep;
            }
            return e;
        }

        /// <summary>
        /// ∫dA, ∫x dA, ∫y dA, ∫x² dA, ∫y² dA and ∫xy dA, with x and y taken from the first vertex, as
        /// boundary integrals ∮g dy (Gauss-Legendre, exact on segments, per 5° on arcs), positive
        /// whatever the winding.
        /// </summary>
        private double[] Integrals()
        {
            double[] adf = new double[6];
            double x0 = m_aPts[0].x, y0 = m_aPts[0].y;
            for (int i = 0; i < m_aPts.Count; i++)
            {
                Edge e = GetEdge(i);
                int nPieces = e.Pieces(5);
                for (int j = 0; j < nPieces; j++)
                {
                    for (int g = 0; g < 5; g++)
                    {
                        (double x, double y, double dfDy) = e.At((j + (1 + s_adfGaussX[g]) / 2) / nPieces);
                        x -= x0;
                        y -= y0;
                        double w = s_adfGaussW[g] / 2 / nPieces * dfDy;
                        adf[0] += x * w;
                        adf[1] += x * x / 2 * w;
                        adf[2] += x * y * w;
                        adf[3] += x * x * x / 3 * w;
                        adf[4] += x * y * y * w;
                        adf[5] += x * x * y / 2 * w;
                    }
                }
            }
            double dfSign = adf[0] < 0 ? -1 : 1;
            for (int k = 0; k < 6; k++)
            {
                adf[k] *= dfSign;
            }
            return adf;
        }

        /// <summary>
        /// The outline in XY for Clipper2, each arc as chords of at most 0.5°.
        /// </summary>
        private PathD ToPath()
        {
            PathD path = [];
            for (int i = 0; i < m_aPts.Count; i++)
            {
                Edge e = GetEdge(i);
                int nPieces = e.Pieces(0.5);
                for (int j = 0; j < nPieces; j++)
                {
                    (double x, double y, _) = e.At((double)j / nPieces);
                    path.Add(new PointD(x, y));
                }
            }
            return path;
        }

        /// <summary>
        /// Straight-edged polygons at height dfZ from Clipper2's outer paths, largest first; holes
        /// (negative paths) are dropped.
        /// </summary>
        private static AugPolygonsArray ToPolygons(PathsD aPaths, double dfZ)
        {
            aPaths.RemoveAll(path => Clipper.Area(path) <= 0);
            aPaths.Sort((a, b) => Clipper.Area(b).CompareTo(Clipper.Area(a)));
            AugPolygonsArray aResult = new();
            foreach (PathD path in aPaths)
            {
                AugPolygon3d poly = new();
                Point3d pt = new();
                foreach (PointD ptD in path)
                {
                    pt.Create(ptD.x, ptD.y, dfZ);
                    poly.AppendVertex(pt);
                }
                aResult.Add(poly);
            }
            return aResult;
        }
    }

    /// <summary>
    /// An open chain of vertices, each with the info of the edge that starts at it; appending copies.
    /// </summary>
    public class AugPolyline3d : IAugPolyline3d
    {
        // The vertices and infos, held as a polygon's (the polyline is not closed by them).
        private readonly AugPolygon3d m_Vertices = new();

        public void AppendVertex(IPoint3d vertex) => m_Vertices.AppendVertex(vertex);

        public void AppendNewVertex(IPoint3d vertex, IVertexInfo info) => m_Vertices.AppendNewVertex(vertex, info);

        public void Clear() => m_Vertices.setFrom(new AugPolygon3d());

        /// <summary>
        /// A new polygon of these vertices and infos, in their order.
        /// </summary>
        public IAugPolygon3d CreatePolygon()
        {
            AugPolygon3d poly = new();
            poly.setFrom(m_Vertices);
            return poly;
        }

        internal IPoint3dArray Points => m_Vertices.Vertices;
    }
}
