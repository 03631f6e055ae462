// Stand-in for the host CAD application's automation library (AstSTEELAUTOMATIONLib): the geometry
// interfaces that the library computes with, and the host's model objects (profiles, beams, plates and
// other elements, the joint and its design module) as plain classes a caller sets up. The host
// application itself is not rebuilt.
using System;
using System.Collections.Generic;

namespace AstSTEELAUTOMATIONLib
{
    #region Geometry interfaces

    /// <summary>
    /// Whether a polygon encloses an area.
    /// </summary>
    public enum ePolyValidity
    {
        kPolyValid,
        kPolyInvalid
    }

    /// <summary>
    /// The kind of the edge that starts at a polygon vertex.
    /// </summary>
    public enum eVertexInfoType
    {
        kStraight,
        kArc
    }

    public interface IPoint3d
    {
        double x { get; set; }
        double y { get; set; }
        double z { get; set; }
        void Create(double dfX, double dfY, double dfZ);
        double DistanceTo(IPoint3d pt);
        void setFrom(IPoint3d pt);
        void TransformBy(IMatrix3d mat);
        /// <summary>
        /// The vector from pt to this point.
        /// </summary>
        IVector3d Subtract(IPoint3d pt);
        /// <summary>
        /// Moves this point by the vector.
        /// </summary>
        void Add(IVector3d vect);
        /// <summary>
        /// Moves this point onto the plane, along the plane's normal.
        /// </summary>
        void orthoProject(IPlane plane);
    }

    public interface IVector3d
    {
        double x { get; set; }
        double y { get; set; }
        double z { get; set; }
        double Length { get; }
        void Create(double dfX, double dfY, double dfZ);
        /// <summary>
        /// Scales this vector.
        /// </summary>
        void Multiply(double dfValue);
        double DotProduct(IVector3d vect);
        /// <summary>
        /// The angle from this vector to vect, turning counter-clockwise about reference, in [0, 2π).
        /// </summary>
        double GetAngleWithReference(IVector3d vect, IVector3d reference);
        bool IsPerpendicularToTol(IVector3d vect, double tol);
        /// <summary>
        /// True for vectors of either sense along one line.
        /// </summary>
        bool IsParallelTo(IVector3d vect, double tol);
    }

    public interface IMatrix3d
    {
        IMatrix3d Inverse { get; }
    }

    public interface IPlane
    {
        void CreateFromPointAndNormal(IPoint3d point, IVector3d normal);
        double get_DistanceTo(IPoint3d point);
    }

    public interface ICurve3d
    {
    }

    /// <summary>
    /// An unbounded line.
    /// </summary>
    public interface ILine3d : ICurve3d
    {
        void CreateFromVectorAndPoint(IPoint3d point, IVector3d direction);
        void CreateFromPoints(IPoint3d pt1, IPoint3d pt2);
    }

    /// <summary>
    /// A coordinate system; Matrix3d maps its coordinates to the world's.
    /// </summary>
    public interface ICS3d
    {
        IPoint3d Origin { get; set; }
        IVector3d XAxis { get; set; }
        IVector3d YAxis { get; set; }
        IVector3d ZAxis { get; set; }
        IMatrix3d Matrix3d { get; }
        void RotateCSAroundZ(double dfAngle);
    }

    public interface IExtents
    {
        IPoint3d MinPoint { get; }
        IPoint3d MaxPoint { get; }
        void ExtendByPoints(IPoint3dArray points);
    }

    /// <summary>
    /// The edge that starts at a vertex: straight, or an arc about Center with Radius, turning
    /// counter-clockwise about Normal.
    /// </summary>
    public interface IVertexInfo
    {
        eVertexInfoType Type { get; set; }
        IPoint3d Center { get; set; }
        IVector3d Normal { get; set; }
        double Radius { get; set; }
        void setFrom(IVertexInfo info);
    }

    public interface IPoint3dArray
    {
        int Count { get; }
        IPoint3d this[int index] { get; }
        void Add(IPoint3d point);
    }

    public interface IVertexInfoArray
    {
        int Count { get; }
        IVertexInfo this[int index] { get; }
        void Add(IVertexInfo info);
    }

    public interface IAugPolygonsArray
    {
        int Count { get; }
        IAugPolygon3d this[int index] { get; }
        void Add(IAugPolygon3d polygon);
    }

    /// <summary>
    /// A closed polygon of straight and arc edges.
    /// </summary>
    public interface IAugPolygon3d
    {
        ePolyValidity Validity { get; }
        double Area { get; }
        IExtents Extents { get; }
        IPoint3dArray Vertices { get; }
        IVertexInfoArray VertexInfos { get; }
        void setFrom(IAugPolygon3d polygon);
        /// <summary>
        /// Makes this polygon the union of itself and the others.
        /// </summary>
        void AddPolygons(IAugPolygonsArray polygons);
        void TransformBy(IMatrix3d mat);
        void AppendVertex(IPoint3d vertex);
        void AppendNewVertex(IPoint3d vertex, IVertexInfo info);
        void Reinitialize(bool bChangeVertexAllowed);
        /// <summary>
        /// The pieces of this polygon outside the other.
        /// </summary>
        IAugPolygonsArray Subtract(IAugPolygon3d polygon, double tol);
        /// <summary>
        /// The pieces of this polygon on either side of the polyline.
        /// </summary>
        IAugPolygonsArray SeparateByPolyline(IAugPolyline3d polyline, double tol);
        IPoint3dArray IntersectWithCurve(ICurve3d curve);
        IPoint3d GetGravityCenter(ref double dfArea);
        /// <summary>
        /// The second moments about the centroid's x axis (∫y²dA) and y axis (∫x²dA), the product
        /// moment and the centroid.
        /// </summary>
        void GetMomentsOfInertia(out double dIxx, out double dIyy, out double dIxy, out IPoint3d ptGravity);
    }

    public interface IAugPolyline3d
    {
        void AppendVertex(IPoint3d vertex);
        void AppendNewVertex(IPoint3d vertex, IVertexInfo info);
        void Clear();
        /// <summary>
        /// A polygon of the polyline's vertices and infos, in their order.
        /// </summary>
        IAugPolygon3d CreatePolygon();
    }

    #endregion

    #region Host enums

    public enum eClassType
    {
        BEAM_CLASS,
        kASBeam,
        kIBeamItf,
        ASTPLATE_CLASS,
        ASTSLAB_CLASS,
        ASTWALL_CLASS,
        ASTFOOTING_CLASS,
        ASTEXTERNALCE_CLASS,
        ASTTBEAM_CLASS,
        ASTGLBEAM_CLASS,
        ASTCURVEDBEAM_CLASS
    }

    public enum eBodyContext
    {
        eBODY_CONTEXT_ANALYTICAL,
        eBODY_CONTEXT_ASSEMBLED,
        kNormal,
        kThinFull,
        kUnlimited
    }

    /// <summary>
    /// Profile dimensions: eProfCommonData_Prof_tw is the web thickness and eProfCommonData_Prof_bw
    /// the clear web depth between the flanges.
    /// </summary>
    public enum eProfCommonData
    {
        eProfCommonData_Prof_bw,
        eProfCommonData_Prof_tw,
        kHeight,
        kFilletRadius,
        kTopWidth,
        kBottomWidth,
        kTopFlangeThickness,
        kBottomFlangeThickness,
        kWebThickness
    }

    public enum eDesignEffortsStandard
    {
        eDesignEffortsStandard_EC3,
        eDesignEffortsStandard_LRFD
    }

    public enum eJointStatus
    {
        JointStatus_OK,
        JointStatus_WARNING,
        JointStatus_ERROR
    }

    #endregion

    #region Host object interfaces

    public interface IAstObject
    {
        bool IsKindOf(eClassType type);
    }

    public interface IEqualPartObject
    {
        string Material { get; }
    }

    /// <summary>
    /// A profile's table values, in mm, mm² and so on; 0 where the table has none.
    /// </summary>
    public interface IProfCalcVal
    {
        double a { get; }
        double Avz { get; }
        double Iy { get; }
        double wy { get; }
        double Wypl { get; }
        double Wzpl { get; }
    }

    public interface IProfType
    {
        void createProfType(string sFamily, string sName);
        int existsInDatabase();
        string getRunname();
        void getSectionShape(out string sShape);
        void getSectionClass(out string sClass, out string sFamily, out string sName);
        double getGeometricalDataAtPoint(eProfCommonData data, IPoint3d point);
        IProfCalcVal getDSTVValues();
        IProfCalcVal getStructuralDataInfo();
    }

    public interface IAstModeler
    {
        IPoint3dArray intersectWithLine(ILine3d line);
    }

    public interface IBeam : IAstObject, IEqualPartObject
    {
        ICS3d PhysicalCSStart { get; }
        ICS3d PhysicalCSEnd { get; }
        ICS3d PhysicalCSMid { get; }
        string Name { get; }
        IMatrix3d GetMatProf2WCS();
        IProfType getProfType();
        IAstModeler getAstModeler(eBodyContext context);
        IPoint3d getClosestPointToSystemline(IPoint3d point, bool bWithinBeam);
        IAugPolygonsArray getOuterAugPolygonsAtPlane(eBodyContext context, IPlane plane, IPoint3d point, double tol);
    }

    public interface ITaperedBeam : IBeam
    {
    }

    public interface IPlate : IAstObject, IEqualPartObject
    {
        string Name { get; }
        double Length { get; }
        double Width { get; }
    }

    public interface ISlab : IPlate
    {
    }

    public interface IWall : IPlate
    {
    }

    public interface IFootingIsolated : IPlate
    {
    }

    public interface IExternalConElement : IAstObject, IEqualPartObject
    {
        string Name { get; }
        ICS3d getCS();
    }

    public interface INodeStressAppModule
    {
        string ModuleName { get; }
        StressModuleJoint Joint { get; }
    }

    #endregion
}
