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
        /// <summary>
        /// A point of the line and its direction (read by the beam stand-in's modeler).
        /// </summary>
        IPoint3d Origin { get; }
        IVector3d Direction { get; }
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

    #region Host object classes

    /// <summary>
    /// A straight prismatic beam from ptStart to ptEnd (its system line) with the profile centred
    /// on it. Its XAxis runs along the beam; for a beam not vertical its ZAxis is the world Z made
    /// perpendicular to the beam, and YAxis = ZAxis × XAxis. Profile coordinates map to the world
    /// as start + x·YAxis + y·ZAxis + z·XAxis.
    /// </summary>
    public class Beam : IBeam
    {
        private readonly string m_sName;
        private readonly IProfType m_prof;
        private readonly string m_sMaterial;
        private readonly double[] m_adStart;
        private readonly double[] m_adX;
        private readonly double[] m_adY;
        private readonly double[] m_adZ;
        private readonly double m_dfLength;
        private readonly List<eClassType> m_aKinds;

        /// <summary>
        /// The profType is a DSCPROFILESACCESSCOMLib.ProfType (its outline gives the body); kinds
        /// are the classes IsKindOf answers.
        /// </summary>
        public Beam(string sName, IProfType profType, string sMaterial, IPoint3d ptStart, IPoint3d ptEnd, params eClassType[] kinds)
        {
            m_sName = sName;
            m_prof = profType;
            m_sMaterial = sMaterial;
            m_aKinds = new List<eClassType>(kinds);
            m_adStart = new[] { ptStart.x, ptStart.y, ptStart.z };
            double[] adDir = { ptEnd.x - ptStart.x, ptEnd.y - ptStart.y, ptEnd.z - ptStart.z };
            m_dfLength = Math.Sqrt(Dot(adDir, adDir));
            m_adX = Scale(adDir, 1 / m_dfLength);
            // The world Z without its part along the beam; world X for a vertical beam.
            double[] adUp = Math.Abs(m_adX[2]) > 1 - 1e-9 ? new double[] { 1, 0, 0 } : new double[] { 0, 0, 1 };
            double[] adZ = Add(adUp, Scale(m_adX, -Dot(adUp, m_adX)));
            m_adZ = Scale(adZ, 1 / Math.Sqrt(Dot(adZ, adZ)));
            m_adY = new[]
            {
                m_adZ[1] * m_adX[2] - m_adZ[2] * m_adX[1],
                m_adZ[2] * m_adX[0] - m_adZ[0] * m_adX[2],
                m_adZ[0] * m_adX[1] - m_adZ[1] * m_adX[0]
            };
        }

        /// <summary>
        /// Adds a class that IsKindOf answers.
        /// </summary>
        protected void AddKind(eClassType kind)
        {
            m_aKinds.Add(kind);
        }

        public string Name => m_sName;
        public string Material => m_sMaterial;
        public ICS3d PhysicalCSStart => MakeCS(0, m_adX, m_adY, m_adZ);
        public ICS3d PhysicalCSMid => MakeCS(m_dfLength / 2, m_adX, m_adY, m_adZ);
        public ICS3d PhysicalCSEnd => MakeCS(m_dfLength, m_adX, m_adY, m_adZ);

        public bool IsKindOf(eClassType type)
        {
            return m_aKinds.Contains(type);
        }

        public IMatrix3d GetMatProf2WCS()
        {
            return MakeCS(0, m_adY, m_adZ, m_adX).Matrix3d;
        }

        public IProfType getProfType()
        {
            return m_prof;
        }

        /// <summary>
        /// The body, whatever the context: the profile's outline (and its hollow) along the beam.
        /// </summary>
        public IAstModeler getAstModeler(eBodyContext context)
        {
            return new BeamModeler(this);
        }

        /// <summary>
        /// The projection of point on the system line, kept between the ends when bWithinBeam.
        /// </summary>
        public IPoint3d getClosestPointToSystemline(IPoint3d point, bool bWithinBeam)
        {
            double dfStation = Station(point);
            if (bWithinBeam)
                dfStation = Math.Max(0, Math.Min(m_dfLength, dfStation));
            double[] ad = Add(m_adStart, Scale(m_adX, dfStation));
            return NewPoint(ad[0], ad[1], ad[2]);
        }

        /// <summary>
        /// The profile's outer outline across the beam at point's station, in world coordinates
        /// (the plane is taken as perpendicular to the beam through point); empty beyond the ends.
        /// </summary>
        public IAugPolygonsArray getOuterAugPolygonsAtPlane(eBodyContext context, IPlane plane, IPoint3d point, double tol)
        {
            IAugPolygonsArray aPolys = new DSCGEOMCOMLib.AugPolygonsArray();
            double dfStation = Station(point);
            if (dfStation < -tol || dfStation > m_dfLength + tol)
                return aPolys;
            IAugPolygon3d poly = Profile.getOutline();
            poly.TransformBy(MakeCS(dfStation, m_adY, m_adZ, m_adX).Matrix3d);
            aPolys.Add(poly);
            return aPolys;
        }

        internal DSCPROFILESACCESSCOMLib.ProfType Profile => (DSCPROFILESACCESSCOMLib.ProfType)m_prof;

        internal double Length => m_dfLength;

        /// <summary>
        /// The distance along the beam from its start to point's projection.
        /// </summary>
        internal double Station(IPoint3d point)
        {
            return Dot(new[] { point.x - m_adStart[0], point.y - m_adStart[1], point.z - m_adStart[2] }, m_adX);
        }

        private ICS3d MakeCS(double dfStation, double[] adX, double[] adY, double[] adZ)
        {
            double[] ad = Add(m_adStart, Scale(m_adX, dfStation));
            ICS3d cs = new DSCGEOMCOMLib.CS3d();
            cs.Origin = NewPoint(ad[0], ad[1], ad[2]);
            cs.XAxis = NewVector(adX);
            cs.YAxis = NewVector(adY);
            cs.ZAxis = NewVector(adZ);
            return cs;
        }

        internal static IPoint3d NewPoint(double dfX, double dfY, double dfZ)
        {
            IPoint3d pt = new DSCGEOMCOMLib.Point3d();
            pt.Create(dfX, dfY, dfZ);
            return pt;
        }

        internal static IVector3d NewVector(double[] ad)
        {
            IVector3d v = new DSCGEOMCOMLib.Vector3d();
            v.Create(ad[0], ad[1], ad[2]);
            return v;
        }

        private static double Dot(double[] ad1, double[] ad2) => ad1[0] * ad2[0] + ad1[1] * ad2[1] + ad1[2] * ad2[2];
        private static double[] Add(double[] ad1, double[] ad2) => new[] { ad1[0] + ad2[0], ad1[1] + ad2[1], ad1[2] + ad2[2] };
        private static double[] Scale(double[] ad, double df) => new[] { ad[0] * df, ad[1] * df, ad[2] * df };
    }

    /// <summary>
    /// A beam's body, intersected with lines that lie across the beam.
    /// </summary>
    internal class BeamModeler : IAstModeler
    {
        private readonly Beam m_beam;

        public BeamModeler(Beam beam)
        {
            m_beam = beam;
        }

        /// <summary>
        /// Where the line crosses the outline's edges and the hollow's, in world coordinates. Only
        /// a line in a section across the beam, within its length, is intersected; others give none.
        /// </summary>
        public IPoint3dArray intersectWithLine(ILine3d line)
        {
            IPoint3dArray aResult = new DSCGEOMCOMLib.Point3dArray();
            IMatrix3d matProf2WCS = m_beam.GetMatProf2WCS();
            IPoint3d pt0 = new DSCGEOMCOMLib.Point3d();
            IPoint3d pt1 = new DSCGEOMCOMLib.Point3d();
            pt0.setFrom(line.Origin);
            pt1.setFrom(line.Origin);
            pt1.Add(line.Direction);
            pt0.TransformBy(matProf2WCS.Inverse);
            pt1.TransformBy(matProf2WCS.Inverse);
            double dfStation = pt0.z;
            if (Math.Abs(pt1.z - dfStation) > 1e-6 || dfStation < -1e-6 || dfStation > m_beam.Length + 1e-6)
                return aResult;
            pt0.z = 0;
            pt1.z = 0;
            ILine3d lineProf = new DSCGEOMCOMLib.Line3d();
            lineProf.CreateFromPoints(pt0, pt1);
            foreach (IAugPolygon3d poly in new[] { m_beam.Profile.getOutline(), m_beam.Profile.getInnerOutline() })
            {
                if (poly == null)
                    continue;
                IPoint3dArray aPts = poly.IntersectWithCurve(lineProf);
                for (int i = 0; i < aPts.Count; i++)
                {
                    IPoint3d pt = Beam.NewPoint(aPts[i].x, aPts[i].y, dfStation);
                    pt.TransformBy(matProf2WCS);
                    aResult.Add(pt);
                }
            }
            return aResult;
        }
    }

    /// <summary>
    /// A tapered beam; here prismatic like Beam. IsKindOf also answers ASTTBEAM_CLASS.
    /// </summary>
    public class TaperedBeam : Beam, ITaperedBeam
    {
        public TaperedBeam(string sName, IProfType profType, string sMaterial, IPoint3d ptStart, IPoint3d ptEnd, params eClassType[] kinds)
            : base(sName, profType, sMaterial, ptStart, ptEnd, kinds)
        {
            AddKind(eClassType.ASTTBEAM_CLASS);
        }
    }

    /// <summary>
    /// A plate: name, length, width and material; IsKindOf answers ASTPLATE_CLASS only. The slab,
    /// wall, footing and external element derive from it, each answering its own class only.
    /// </summary>
    public class Plate : IPlate
    {
        private readonly eClassType m_nClass;
        private readonly string m_sName;
        private readonly double m_dfLength;
        private readonly double m_dfWidth;
        private readonly string m_sMaterial;

        public Plate(string sName, double dfLength, double dfWidth, string sMaterial)
            : this(eClassType.ASTPLATE_CLASS, sName, dfLength, dfWidth, sMaterial)
        {
        }

        protected Plate(eClassType nClass, string sName, double dfLength, double dfWidth, string sMaterial)
        {
            m_nClass = nClass;
            m_sName = sName;
            m_dfLength = dfLength;
            m_dfWidth = dfWidth;
            m_sMaterial = sMaterial;
        }

        public string Name => m_sName;
        public double Length => m_dfLength;
        public double Width => m_dfWidth;
        public string Material => m_sMaterial;

        public bool IsKindOf(eClassType type)
        {
            return type == m_nClass;
        }
    }

    public class Slab : Plate, ISlab
    {
        public Slab(string sName, double dfLength, double dfWidth, string sMaterial)
            : base(eClassType.ASTSLAB_CLASS, sName, dfLength, dfWidth, sMaterial)
        {
        }
    }

    public class Wall : Plate, IWall
    {
        public Wall(string sName, double dfLength, double dfWidth, string sMaterial)
            : base(eClassType.ASTWALL_CLASS, sName, dfLength, dfWidth, sMaterial)
        {
        }
    }

    public class FootingIsolated : Plate, IFootingIsolated
    {
        public FootingIsolated(string sName, double dfLength, double dfWidth, string sMaterial)
            : base(eClassType.ASTFOOTING_CLASS, sName, dfLength, dfWidth, sMaterial)
        {
        }
    }

    /// <summary>
    /// An external connection element: getCS() gives a system at the world origin whose XAxis and
    /// YAxis lengths are the element's length and width. IsKindOf answers ASTEXTERNALCE_CLASS.
    /// </summary>
    public class ExternalConElement : Plate, IExternalConElement
    {
        public ExternalConElement(string sName, double dfLength, double dfWidth, string sMaterial)
            : base(eClassType.ASTEXTERNALCE_CLASS, sName, dfLength, dfWidth, sMaterial)
        {
        }

        public ICS3d getCS()
        {
            ICS3d cs = new DSCGEOMCOMLib.CS3d();
            cs.Origin = Beam.NewPoint(0, 0, 0);
            cs.XAxis = Beam.NewVector(new[] { Length, 0, 0 });
            cs.YAxis = Beam.NewVector(new[] { 0, Width, 0 });
            cs.ZAxis = Beam.NewVector(new double[] { 0, 0, 1 });
            return cs;
        }
    }

    /// <summary>
    /// A joint: its name, location, input objects with their host IDs, parameters, and the data
    /// its design modules store.
    /// </summary>
    public class StressModuleJoint
    {
        private readonly string m_sJointName;
        private readonly IPoint3d m_ptLocation;
        private readonly string m_sOutputFolder;
        private readonly List<IAstObject> m_aInputObjects = new();
        private readonly Dictionary<IAstObject, string> m_aObjectIDs = new();
        private readonly Dictionary<string, object> m_aParameters = new();
        private readonly Dictionary<(string, string), object> m_aModuleData = new();

        public StressModuleJoint(string sJointName, IPoint3d ptLocation, string sOutputFolder)
        {
            m_sJointName = sJointName;
            m_ptLocation = ptLocation;
            m_sOutputFolder = sOutputFolder;
        }

        public string JointName => m_sJointName;
        public IPoint3d Location => m_ptLocation;
        public IReadOnlyList<IAstObject> InputObjects => m_aInputObjects;

        public void AddInputObject(IAstObject obj, string sID)
        {
            m_aInputObjects.Add(obj);
            m_aObjectIDs[obj] = sID;
        }

        /// <summary>
        /// The host ID of the object; "" when unknown.
        /// </summary>
        public string GetObjectID(IAstObject obj)
        {
            return m_aObjectIDs.TryGetValue(obj, out string sID) ? sID : "";
        }

        /// <summary>
        /// Sets a parameter: a boxed int, double or string.
        /// </summary>
        public void SetParameter(string sName, object value)
        {
            m_aParameters[sName] = value;
        }

        /// <summary>
        /// The parameter's value; null when the joint has none.
        /// </summary>
        public object GetParameter(string sName)
        {
            return m_aParameters.TryGetValue(sName, out object value) ? value : null;
        }

        /// <summary>
        /// The module's output path without extension: the output folder's JointName_ModuleName.
        /// </summary>
        public string GetModuleOutputFileName(INodeStressAppModule module)
        {
            return System.IO.Path.Combine(m_sOutputFolder, m_sJointName + "_" + module.ModuleName);
        }

        public void SetJointNSAModuleSpecificData(INodeStressAppModule module, object value, string sKey)
        {
            m_aModuleData[(module.ModuleName, sKey)] = value;
        }

        /// <summary>
        /// The value the module stored under the key; null if absent.
        /// </summary>
        public object GetJointNSAModuleSpecificData(INodeStressAppModule module, string sKey)
        {
            return m_aModuleData.TryGetValue((module.ModuleName, sKey), out object value) ? value : null;
        }
    }

    /// <summary>
    /// A design module working on a joint.
    /// </summary>
    public class NodeStressAppModule : INodeStressAppModule
    {
        private readonly string m_sModuleName;
        private readonly StressModuleJoint m_joint;

        public NodeStressAppModule(string sModuleName, StressModuleJoint joint)
        {
            m_sModuleName = sModuleName;
            m_joint = joint;
        }

        public string ModuleName => m_sModuleName;
        public StressModuleJoint Joint => m_joint;
    }

    #endregion
}
