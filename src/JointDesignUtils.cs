/*
 * Reads a steel beam's cross-section dimensions and section properties from the modeling API,
 * describes rectangular bolt patterns by their edge and inner distances, and formats numbers with
 * unit-aware format strings. Both ProfileData constructors sample the profile dimensions at a
 * point expressed in the profile's own coordinates. CalculateSomeParameters then fills area,
 * moment of inertia and plastic modulus, and the material, shear area and slenderness values are
 * derived only after that, because they read those results. RectangularBoltPattern keeps one
 * distance array per direction whose first and last entries are edge distances, and caches its
 * minimum and maximum spacing on first read. UnitFormattableString hands a UnitFormatProvider to
 * string.Format so that the format text of each placeholder selects a unit type or a numeric
 * pattern.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.UnitsNet;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace JointDesignUtils
{
    /// <summary>
    /// Keeps most importan geometric properties of a beam 
    /// </summary>
    public class ProfileData
    {
        double           m_dHeight;                          //!!sectional height of the beam, h
        double           m_dTopWidth;                        //!!top flange width of the beam, bf1
        double           m_dBottomWidth;                     //!!bottom flange width of the beam, bf2
        double           m_dWebThickness;                    //!!web thickness of the beam, tw
        double           m_dTopFlangeThickness;             //!!top flange thickness of the beam, tf1
        double           m_dBottomFlangeThickness;                 //!!bottom flange thickness of the beam, tf2
        /// <summary>
        /// Not read from the profile tables: the constructors set it to the top flange thickness
        /// plus the fillet radius.
        /// </summary>
        double           m_dKDistance;                       //!!the distance from the outer face to the web fillet, k
        double           m_dRadiusWeb;                       //!!the radius of the web
        /// <summary>
        /// Starts as the table area, is replaced by the cut contour's area when the table gives
        /// zero, and for kASBeam objects may then be reduced by an inner rectangle in
        /// CalculateSomeParameters.
        /// </summary>
        double           m_dSectionalArea;
        /// <summary>
        /// Straight distance between the origins of the start and end physical coordinate systems.
        /// </summary>
        double           m_dLength;
        double           m_dMomentOfInertia;
        double           m_dSectionPlasticModulus;
        double           m_dShearArea;
        /// <summary>
        /// The slenderness and width-thickness fields hold clear widths or heights chosen by
        /// section class, not divided by any thickness; unlisted classes leave them at zero.
        /// </summary>
        double           m_dWebSlenderness;
        double           m_dFlangeSlenderness;
        double           m_dWidthThicknessRatio;
        Material m_BeamMaterial;
        /// <summary>
        /// The shape string is only compared with "F"; the class string drives every switch over
        /// section types.
        /// </summary>
        string m_strSectionShape;
        string m_strSectionType;

        /// <summary>
        /// Constructor - reads the geometric parameters of a beam section
        /// </summary>
        /// <param name="inputBeam">input beam</param>
        public ProfileData(IBeam inputBeam)
        {
            // The mid origin is moved into profile coordinates with the inverse of the
            // GetMatProf2WCS matrix before it is used to sample the profile dimensions.
            IPoint3d _ptBeam = (IPoint3d)new DSCGEOMCOMLib.Point3d();
            _ptBeam.setFrom(inputBeam.PhysicalCSMid.Origin);

            _ptBeam.TransformBy(inputBeam.GetMatProf2WCS().Inverse);
            
            var _ProfType = inputBeam.getProfType();
            _ProfType.getSectionShape(out m_strSectionShape);
            // Only the class letter is kept; the two other outputs are discarded.
            _ProfType.getSectionClass(out m_strSectionType, out _, out _);


            m_dHeight = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kHeight, _ptBeam);

            m_dRadiusWeb = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kFilletRadius, _ptBeam);
            m_dTopWidth = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kTopWidth, _ptBeam);
            m_dBottomWidth = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kBottomWidth, _ptBeam);

            m_dTopFlangeThickness = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kTopFlangeThickness, _ptBeam);
            m_dBottomFlangeThickness = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kBottomFlangeThickness, _ptBeam);
            m_dWebThickness = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kWebThickness, _ptBeam);
            
            // Computed before the flat-bar branch below, so for shape "F" it still uses the
            // sampled flange thickness, not the width.
            m_dKDistance = m_dTopFlangeThickness + m_dRadiusWeb;

            m_dLength = inputBeam.PhysicalCSStart.Origin.DistanceTo(inputBeam.PhysicalCSEnd.Origin);
            // fix for flat bars
            if (m_strSectionShape == "F")
            {
                // For shape "F" the top width replaces both the web and the top flange thickness;
                // the bottom flange thickness stays as sampled.
                m_dWebThickness = m_dTopWidth;
                m_dTopFlangeThickness = m_dTopWidth;
            }

            // Must run before ComputeShearArea, which reads the sectional area; it receives the
            // untransformed world-space mid origin.
            CalculateSomeParameters(inputBeam, inputBeam.PhysicalCSMid.Origin);

            // The material has to exist before ComputeShearArea, whose default branch reads its
            // MaterialRunName.
            m_BeamMaterial = new Material(((IEqualPartObject)inputBeam).Material.ToString());

            m_dShearArea = ComputeShearArea(inputBeam);
            ComputeSlendernessRatio();
            ComputeWidthThicknessRatio();
        }

        /// <summary>
        /// Constructor - reads the geometric parameters of a beam section
        /// </summary>
        /// <param name="inputBeam">input beam</param>
        public ProfileData(IBeam inputBeam, IPoint3d ptInt)
        {
            // Same steps as the first constructor, but the dimensions and the contour are taken at
            // ptInt, which is treated as a world point and transformed into profile coordinates
            // here.
            IPoint3d _ptBeam = (IPoint3d)new DSCGEOMCOMLib.Point3d();
            _ptBeam.setFrom(ptInt);

            _ptBeam.TransformBy(inputBeam.GetMatProf2WCS().Inverse);

            var _ProfType = inputBeam.getProfType();
            _ProfType.getSectionShape(out m_strSectionShape);
            _ProfType.getSectionClass(out m_strSectionType, out _, out _);

            m_dHeight = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kHeight, _ptBeam);

            m_dRadiusWeb = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kFilletRadius, _ptBeam);
            m_dTopWidth = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kTopWidth, _ptBeam);
            m_dBottomWidth = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kBottomWidth, _ptBeam);

            m_dTopFlangeThickness = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kTopFlangeThickness, _ptBeam);
            m_dBottomFlangeThickness = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kBottomFlangeThickness, _ptBeam);
            m_dWebThickness = _ProfType.getGeometricalDataAtPoint(eProfCommonData.kWebThickness, _ptBeam);

            m_dKDistance = m_dTopFlangeThickness + m_dRadiusWeb;

            m_dLength = inputBeam.PhysicalCSStart.Origin.DistanceTo(inputBeam.PhysicalCSEnd.Origin);
            // fix for flat bars
            if (m_strSectionShape == "F")
            {
                m_dWebThickness = m_dTopWidth;
                m_dTopFlangeThickness = m_dTopWidth;
            }

            // ptInt is passed in world coordinates, not the transformed copy.
            CalculateSomeParameters(inputBeam, ptInt);

            m_BeamMaterial = new Material(((IEqualPartObject)inputBeam).Material.ToString());

            m_dShearArea = ComputeShearArea(inputBeam);
            ComputeSlendernessRatio();
            ComputeWidthThicknessRatio();
        }
        /// <summary>
        /// Picks a shear area formula from the section class letter; classes not listed give zero
        /// unless the object is a kASBeam.
        /// </summary>
        double ComputeShearArea(IBeam inputBeam)
        {
            double dShearArea = 0;
            switch (m_strSectionType)
            {
                case "D":
                case "O":
                    //!!A_w = 2A/PI 
                    dShearArea = 2 * m_dSectionalArea / Math.PI;
                    break;
                case "T":
                    // Tees: 90 percent of the area left after removing the top flange, e.g. A =
                    // 2000, b = 100, tf = 8 gives 0.9 * (2000 - 800) = 1080.
                    dShearArea = 0.9 * (m_dSectionalArea - m_dTopWidth * m_dTopFlangeThickness);
                    break;
                case "H":
                case "Q":
                    //!!A_w = (A*h)/(b+h)
                    dShearArea = m_dSectionalArea * m_dHeight / (m_dTopWidth + m_dHeight);
                    break;

                case "I":
                    //!! A_w = A - 2b*tf + (tw + 2*r)*tf
                    dShearArea = m_dSectionalArea - 2 * m_dTopWidth * m_dTopFlangeThickness + (m_dWebThickness + 2 * m_dRadiusWeb) * m_dTopFlangeThickness;
                    break;
                case "C":
                case "U":
                    //!!A_w = A - 2b*tf + (tw + r)*tf
                    dShearArea = m_dSectionalArea - 2 * m_dTopWidth * m_dTopFlangeThickness + (m_dWebThickness + m_dRadiusWeb) * m_dTopFlangeThickness;
                    break;
                default:
                    // Non-kASBeam objects of an unlisted class keep a shear area of zero.
                    if(inputBeam.IsKindOf(eClassType.kASBeam))
                    {
                        double q = 1.2;
                        // The first run of digits in the material run name sets the factor q:
                        // above 460 it is 1.0, otherwise 1.2. For example, 355 keeps 1.2 and 690
                        // gives 1.0.
                        var _match = Regex.Match(m_BeamMaterial.MaterialRunName, @"(\d+)");
                        if (_match.Success)
                        {
                            int value = 0;
                            // A digit run too large for int makes TryParse fail, leaving 0 and so
                            // q = 1.2.
                            int.TryParse(_match.Value, out value);
                            if (value > 460)
                                q = 1.0;
                        }
                        double _dClearWebHeight = m_dHeight - (m_dTopFlangeThickness + m_dBottomFlangeThickness);
                        // Example: h = 300, tf = tfb = 10, tw = 8 gives a clear web of 280 and 1.2
                        // * 280 * 8 = 2688.
                        dShearArea = q * (_dClearWebHeight * m_dWebThickness);
                    }
                    break;
            }
            return dShearArea;
        }
        void ComputeSlendernessRatio()
        {
            switch (m_strSectionType)
            {
                case "D":
                case "O":
                    m_dWebSlenderness = m_dHeight;
                    m_dFlangeSlenderness = m_dHeight;
                    break;
                case "T":
                    m_dWebSlenderness = m_dHeight - m_dRadiusWeb;
                    m_dFlangeSlenderness = (m_dTopWidth - 2 * m_dRadiusWeb - m_dWebThickness) * 0.5;
                    break;
                case "C":
                case "H": 
                case "Q":
                    m_dWebSlenderness = m_dHeight - 2 * (m_dTopFlangeThickness + m_dRadiusWeb);
                    m_dFlangeSlenderness = m_dTopWidth - 2 * (m_dTopFlangeThickness + m_dRadiusWeb);
                    break;
                case "I":
                    m_dWebSlenderness = m_dHeight - 2 * (m_dTopFlangeThickness + m_dRadiusWeb);
                    m_dFlangeSlenderness = (m_dTopWidth - 2 * m_dRadiusWeb - m_dWebThickness) * 0.5;
                    break;
                case "U":
                    m_dWebSlenderness = m_dHeight - 2 * (m_dTopFlangeThickness + m_dRadiusWeb);
                    // Channels of class U measure the flange from the web face minus one radius,
                    // unlike class C, which shares the H formula.
                    m_dFlangeSlenderness = m_dTopWidth - m_dWebThickness - m_dRadiusWeb;
                    break;
                default:
                    m_dWebSlenderness = 0;
                    m_dFlangeSlenderness = 0;
                    break;
            }
            
        }
        void ComputeWidthThicknessRatio()
        {
            switch (m_strSectionType)
            {
                case "D":
                case "O":
                    m_dWidthThicknessRatio = m_dHeight;
                    break;
                case "H":
                case "Q":
                    m_dWidthThicknessRatio = m_dTopWidth - 2 * m_dRadiusWeb;
                    break;
                case "I":
                case "T":
                    m_dWidthThicknessRatio = m_dTopWidth / 2;
                    break;
                case "C":
                case "U":
                case "W":
                    m_dWidthThicknessRatio = m_dTopWidth;
                    break;
                default:
                    m_dWidthThicknessRatio = 0;
                    break;
            }
        }
        /// <summary>
        /// Calculates the values of the sectional area and the moment of inertia of a profile using 
        /// the DSTV key in the profTables.xml and the contour polygon of the profile
        /// </summary>
        private void CalculateSomeParameters(IBeam beam, IPoint3d ptInt)
        {
            var _profType = beam.getProfType();
            m_dSectionalArea = _profType.getDSTVValues().a;
            m_dMomentOfInertia = Utils.getMomentOfInertia(_profType);
            m_dSectionPlasticModulus = PlasticModulus.GetPlasticCrossSectModulus(_profType, true);

            // The contour is built even when no fallback is needed.
            var _contour = GetBeamFullContourAtPoint(ptInt, beam);
            if (Utils.Equals(m_dSectionalArea, 0))
            {
                m_dSectionalArea = _contour.Area;
            }
            if (Utils.Equals(m_dSectionPlasticModulus, 0))
            {
                // The thicker of the two flanges is passed along with the contour and the class
                // letter.
                ModuleData _modulus = new ModuleData(_contour, m_strSectionType,
                    Math.Max(m_dTopFlangeThickness, m_dBottomFlangeThickness));
                m_dSectionPlasticModulus = PlasticModulus.GetPlasticModulus(_modulus);
            }
            if (Utils.Equals(m_dMomentOfInertia, 0))
            {
                IPoint3d ptCenter;
                double dMomentX, dProductMoment;
                // Only the second moment output is kept as the moment of inertia.
                _contour.GetMomentsOfInertia(out dMomentX, out m_dMomentOfInertia, out dProductMoment, out ptCenter);
            }
            if (beam.IsKindOf(eClassType.kASBeam))
            {
                // Lines along the mid Y and Z axes through the system-line point closest to ptInt
                // are intersected with the thin full body.
                IAstModeler _modeler = beam.getAstModeler(eBodyContext.kThinFull);
                ILine3d _line = (ILine3d)new DSCGEOMCOMLib.Line3d();
                ILine3d _line2 = (ILine3d)new DSCGEOMCOMLib.Line3d();
                IPoint3d _ptint = beam.getClosestPointToSystemline(ptInt, true);
                _line.CreateFromVectorAndPoint(_ptint, beam.PhysicalCSMid.YAxis);
                _line2.CreateFromVectorAndPoint(_ptint, beam.PhysicalCSMid.ZAxis);
                IPoint3dArray _pSect1 = _modeler.intersectWithLine(_line);
                IPoint3dArray _pSect2 = _modeler.intersectWithLine(_line2);
                // The subtraction happens only when each line hits the body exactly four times.
                // After sorting along its axis, the distance between the second and third hits is
                // the inner size, e.g. hits at -100, -92, 92, 100 give 184.
                if (_pSect1.Count == 4 && _pSect2.Count == 4)
                {
                    Utils.SortPoints(ref _pSect1, beam.PhysicalCSMid.YAxis);
                    Utils.SortPoints(ref _pSect2, beam.PhysicalCSMid.ZAxis);
                    double X = _pSect1[1].DistanceTo(_pSect1[2]);
                    double Y = _pSect2[1].DistanceTo(_pSect2[2]);

                    IAugPolygon3d _apoly = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
                    IPoint3d ptA = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    IPoint3d ptB = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    IPoint3d ptC = (IPoint3d)new DSCGEOMCOMLib.Point3d();
                    IPoint3d ptD = (IPoint3d)new DSCGEOMCOMLib.Point3d();

                    // The rectangle is X wide and Y deep, running from the origin along +X and -Y.
                    ptA.Create(0, 0, 0);
                    ptB.Create(X, 0, 0);
                    ptC.Create(X, -Y, 0);
                    ptD.Create(0, -Y, 0);
                    _apoly.AppendVertex(ptA);
                    _apoly.AppendVertex(ptB);
                    _apoly.AppendVertex(ptC);
                    _apoly.AppendVertex(ptD);
                    // Area, plastic modulus and inertia of this rectangle are each subtracted from
                    // the values gathered above.
                    m_dSectionalArea -= _apoly.Area;
                    m_dSectionPlasticModulus -= PlasticModulus.GetPlasticModulus(new ModuleData(_apoly));
                    IPoint3d _point;
                    double moment=0, moment1, moment2;
                    _apoly.GetMomentsOfInertia(out moment1, out moment, out moment2, out _point);
                    m_dMomentOfInertia -= moment;
                }
            }
        }

        /// <summary>
        /// Gets the full contour polygon of the beam at point
        /// </summary>
        /// <param name="ptInt">the intersection point</param>
        /// <param name="beam">the beam</param>
        /// <returns></returns>
        IAugPolygon3d GetBeamFullContourAtPoint(IPoint3d ptInt, IBeam beam)
        {
            // Cuts the beam with a plane through ptInt whose normal is the start X axis. The first
            // polygon becomes the result, any further polygons are added to it, and the whole is
            // moved into profile coordinates.
            IPlane _Plane = (IPlane)new DSCGEOMCOMLib.plane();
            _Plane.CreateFromPointAndNormal(ptInt, beam.PhysicalCSStart.XAxis);

            // 0.000001 is the tolerance passed to the cut.
            var _polygons = beam.getOuterAugPolygonsAtPlane(eBodyContext.kNormal, _Plane, ptInt, 0.000001);
            IAugPolygon3d _res = (IAugPolygon3d)new DSCGEOMCOMLib.AugPolygon3d();
            if (_polygons.Count > 0)
            {
                _res.setFrom(_polygons[0]);
                if (_polygons.Count > 1)
                {
                    var _otherPolygons = (IAugPolygonsArray)new DSCGEOMCOMLib.AugPolygonsArray();
                    for (int nPos = 1; nPos < _polygons.Count; ++nPos)
                        _otherPolygons.Add(_polygons[nPos]);

                    _res.AddPolygons(_otherPolygons);
                }
                _res.TransformBy(beam.GetMatProf2WCS().Inverse);
            }
            // With no polygons at the plane, a new polygon with no vertices is returned and no
            // transform is applied.
            return _res;
        }
        /// <summary>
        /// The setters write the fields directly; derived values such as k, the shear area and the
        /// slenderness fields are not recomputed.
        /// </summary>
        public double H { get => m_dHeight; set => m_dHeight = value; }
        public double R { get => m_dRadiusWeb; set => m_dRadiusWeb = value; }
        public double W { get => m_dTopWidth; set => m_dTopWidth = value; }
        public double WB { get => m_dBottomWidth; set => m_dBottomWidth=value; }
        public double tw { get => m_dWebThickness; set => m_dWebThickness = value; }
        public double tf { get => m_dTopFlangeThickness; set => m_dTopFlangeThickness = value; }
        public double tfb { get => m_dBottomFlangeThickness; set => m_dBottomFlangeThickness = value; }
        public double k { get => m_dKDistance; set => m_dKDistance = value; }
        public string SectionShape { get => m_strSectionShape; }

        public double SectionalArea { get => m_dSectionalArea; set => m_dSectionalArea=value; }

        public double Length { get => m_dLength; set => m_dLength = value; }

        public double MomentOfInertia { get => m_dMomentOfInertia; set => m_dMomentOfInertia = value; }

        public double SectionPlasticModulus { get => m_dSectionPlasticModulus; set => m_dSectionPlasticModulus=value; }

        public double ShearArea { get => m_dShearArea; set => m_dShearArea = value; }

        public Material Material { get => m_BeamMaterial; set => m_BeamMaterial = value; }

        public double WebSlenderness => m_dWebSlenderness;

        public double FlangeSlenderness => m_dFlangeSlenderness;

        public double WidthThicknessRatio => m_dWidthThicknessRatio;
    }

    public class PromptsBase
    {
        /// <summary>
        /// Selects the EC3 resource table when bEC3 is true, and the general one otherwise.
        /// </summary>
        public static string LoadString(string ResourceKey, bool bEC3)
        {
            if (bEC3)
                return AstorJointsCalculation.Instance.getResourceValueEC3(ResourceKey);
            else
                return AstorJointsCalculation.Instance.getResourceValue(ResourceKey);
        }
    }
    /// <summary>
    /// Keeps the parameters concerning a rectangular bolt pattern 
    /// </summary>
    public class RectangularBoltPattern
    {
        /// <summary>
        /// Set only by the second constructor; the first leaves both false, so every inner spacing
        /// counts.
        /// </summary>
        bool m_bIgnoreRowsMiddleSpacing, m_bIgnoreColsMiddleSpacing;
        DesignSystem m_DesignSystem;
        BoltHole m_Hole;

        int m_nRows;
        int m_nColumns;
        double[] m_IntermedDistRows;
        double[] m_IntermedDistCols;
        double m_dBoltDiameter;

        double m_dMinSpacing;
        double m_dMaxSpacing;
        public RectangularBoltPattern(DesignSystem _DesignSystem, int nRows, int nColumns, double dDiameter, int nNoConnObjs)
        {
            m_DesignSystem = _DesignSystem;
            m_nRows = nRows;
            m_nColumns = nColumns;
            // Each array has one entry more than its count. Entry 0 is the top or left edge
            // distance, the last entry is the bottom or right edge distance, and the ones between
            // are spacings, e.g. 3 rows give evT, s1, s2, evB.
            m_IntermedDistRows = new double[nRows + 1];
            m_IntermedDistCols = new double[nColumns + 1];

            m_dBoltDiameter = dDiameter;
            m_Hole = new BoltHole(_DesignSystem, dDiameter, nNoConnObjs);
            // Negative infinity marks the spacing caches as not yet computed; the getters compute
            // when the stored value is negative.
            m_dMinSpacing = double.NegativeInfinity;
            m_dMaxSpacing = double.NegativeInfinity;
        }
        public RectangularBoltPattern(DesignSystem _DesignSystem, int nRows, int nColumns, double dDiameter, int nNoConnObjs, bool bIgnoreColsMiddleSpacing, bool bIgnoreRowsMiddleSpacing)
        {
            m_bIgnoreRowsMiddleSpacing = bIgnoreRowsMiddleSpacing;
            m_bIgnoreColsMiddleSpacing = bIgnoreColsMiddleSpacing;
            m_DesignSystem = _DesignSystem;
            m_nRows = nRows;
            m_nColumns = nColumns;
            m_IntermedDistRows = new double[nRows + 1];
            m_IntermedDistCols = new double[nColumns + 1];

            m_dBoltDiameter = dDiameter;
            m_Hole = new BoltHole(_DesignSystem, dDiameter, nNoConnObjs);
            m_dMinSpacing = double.NegativeInfinity;
            m_dMaxSpacing = double.NegativeInfinity;
        }
        //category
        public int nv { get => m_nRows; set => m_nRows = value; }
        public int nh { get => m_nColumns; set => m_nColumns = value; }

        public double[] IntermedDistCols { get => m_IntermedDistCols; set => m_IntermedDistCols = value; }

        public double[] IntermedDistRows { get => m_IntermedDistRows; set => m_IntermedDistRows = value; }
        public double BoltDiameter { get => m_dBoltDiameter; set => m_dBoltDiameter = value; }

        //category - edge distances
        public double evT { get => m_IntermedDistRows.FirstOrDefault(); set => m_IntermedDistRows[0] = value; }

        public double evB { get => m_IntermedDistRows.LastOrDefault(); 
            set => m_IntermedDistRows[m_IntermedDistRows.Length - 1] = value; }
        public double ehL { get => m_IntermedDistCols.FirstOrDefault(); set => m_IntermedDistCols[0] = value; }

        public double ehR { get => m_IntermedDistCols.LastOrDefault();
            set => m_IntermedDistCols[m_IntermedDistCols.Length - 1] = value; }

        /// <summary>
        /// Returns the first inner spacing only when there are at least two columns, that is, more
        /// than two entries; otherwise 0. sv does the same for rows.
        /// </summary>
        public double sh { get 
                {
                if (m_IntermedDistCols.Length > 2)
                    return m_IntermedDistCols.ElementAtOrDefault(1);
                else return 0;
            } }
        public double sv {
            get {
                if (m_IntermedDistRows.Length > 2)
                    return m_IntermedDistRows.ElementAtOrDefault(1);
                else return 0;
            } }
        //category - bolt pattern
        public double HorizLength => m_IntermedDistCols.Skip(1).Take(m_IntermedDistCols.Length - 2).DefaultIfEmpty(0).Sum();
        public double VertLength => m_IntermedDistRows.Skip(1).Take(m_IntermedDistRows.Length - 2).DefaultIfEmpty(0).Sum();


        public double TotalVerticalLength => VertLength + evT + evB;
        public double TotalHorizontalLength => HorizLength + ehL + ehR;

        public BoltHole Hole { get => m_Hole; }
        public double MinSpacing
        {
            get
            {
                if (m_dMinSpacing < 0)
                {
                    double dMin1 = 0, dMin2 = 0;
                    // Inner spacings of 1e-6 or less are skipped, and so is the whole direction
                    // when its ignore flag is set. An empty direction yields +infinity, so
                    // Math.Min takes the other one, and 0 when both are empty.
                    dMin1 = IntermedDistRows.Skip(1).Take(IntermedDistRows.Length - 2).Where(x => x > 0.000001 && m_bIgnoreRowsMiddleSpacing == false).DefaultIfEmpty(double.PositiveInfinity).Min();

                    dMin2 = IntermedDistCols.Skip(1).Take(IntermedDistCols.Length - 2).Where(x => x > 0.000001 && m_bIgnoreColsMiddleSpacing == false).DefaultIfEmpty(double.PositiveInfinity).Min();
                    // The result is cached; later changes to the arrays do not refresh it, while
                    // assigning a negative value through the setter forces a recomputation.
                    m_dMinSpacing = Math.Min(dMin1, dMin2);
                    if (double.IsPositiveInfinity(m_dMinSpacing))
                        m_dMinSpacing = 0;
                }
                return m_dMinSpacing;
            }
            set { m_dMinSpacing = value; }
        }
        public double MaxSpacing
        {
            get
            {
                if (m_dMaxSpacing < 0)
                {
                    double dMax1 = 0, dMax2 = 0;
                    // Mirrors MinSpacing with negative infinity as the empty marker, giving 0 when
                    // no spacing qualifies.
                    dMax1 = IntermedDistRows.Skip(1).Take(IntermedDistRows.Length - 2).Where(x => x > 0.000001 && m_bIgnoreRowsMiddleSpacing == false).DefaultIfEmpty(double.NegativeInfinity).Max();

                    dMax2 = IntermedDistCols.Skip(1).Take(IntermedDistCols.Length - 2).Where(x => x > 0.000001 && m_bIgnoreColsMiddleSpacing == false).DefaultIfEmpty(double.NegativeInfinity).Max();
                    m_dMaxSpacing = Math.Max(dMax1, dMax2);
                    if (double.IsNegativeInfinity(m_dMaxSpacing))
                        m_dMaxSpacing = 0;
                }
                return m_dMaxSpacing;
            }
            set { m_dMaxSpacing = value; }
        }

    }

    /// <summary>
    /// Formats the Unit
    /// </summary>
    class UnitFormatProvider : IFormatProvider, ICustomFormatter
    {
        UnitsManager m_UM;
        public UnitFormatProvider(UnitsManager UM)
        {
            m_UM = UM;
        }

        #region IFormatProvider Members

        public object GetFormat(Type service)
        {
            if (service == typeof(ICustomFormatter))
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region ICustomFormatter Members

        public string Format(string format, object arg, IFormatProvider provider)
        {
            /* 
           * Format is the string (inside {} after the : character) that describes what kind of 
           * unit we want to display and the sign of this unit like
           * Length0.#       -> if we want to display a length and this sign will be cm
           * Angle0.00       -> if we want to display an angle, and its sign will be rad or deg depending on the settings
           * 
           * This format will have to be "registered with the"{}": 
           * "{0:Length0.#}"
           * "{0:Angle0.00}"
           * 
           * arg is a double that represents the input double that we need to format to the desired format
           */

            if (arg == null)
                return string.Empty;

            if (string.IsNullOrEmpty(format))
                return string.Format("{0}", arg);

            // Try to see if we can directly convert the format to a UnitType
            // Valid formats are Length | Angle | Number | ForceLength

            string sData = string.Empty;
            UnitType eType;
            // A format naming a UnitType is displayed through the units manager; the cast to
            // double throws if the argument is not a boxed double.
            if (Utils.GetEnumFromString<UnitType>(format, out eType))
            {
                sData = m_UM.GetDisplayString(eType, (double)arg);
                // Rotational stiffness gets "/rad" appended after the unit display string.
                if (format.StartsWith("RotationalStiffness"))
                    sData += "/rad";
            }
            else
            {
                // If we cannot, fallback on the traditional string.Format
                if (arg is IFormattable)
                {
                    // "Nrad" is tested before "N" because it also starts with N.
                    if (format.StartsWith("Nrad"))
                        sData = AngleFormat((IFormattable)arg, provider);
                    else if (format.StartsWith("N"))
                        sData = StandardFormat(format, (IFormattable)arg, provider);
                    else
                        sData = ((IFormattable)arg).ToString(format, provider);
                }
                else
                {
                    sData = arg.ToString();

                }
            }

            return sData;
        }

        #endregion
        private string AngleFormat(IFormattable arg, IFormatProvider provider)
        {
            DSCROOTSCOMLib.Unit _pUnitMain = new DSCROOTSCOMLib.UnitClass();
            IUnit _Unit = (IUnit)_pUnitMain;
            m_UM.ASUnitsManager.getUnitOfAngle(_Unit);
            // The base-10 logarithm of the angle unit's precision, printed with no decimals,
            // becomes the digit count of an N format; a precision of 100 gives "N2".
            double _precision = Math.Log10(Convert.ToDouble(_Unit.getPrecision()));
            string template = "N" + _precision.ToString("N0", provider);

            return arg.ToString(template, provider);
        }
        private string StandardFormat(string format, IFormattable arg, IFormatProvider provider)
        {
            Int32 iDigits = 0;
            // Only the first digit in the format counts, e.g. "N3" gives "0.###", and "N12" gives
            // one digit. Without a digit, 2 is used.
            Boolean bParse = Int32.TryParse(Regex.Match(format, @"[0-9]").Value, out iDigits);
            if (!bParse) iDigits = 2;

            // Always formatted with the invariant culture, whatever provider was passed.
            return arg.ToString("0." + string.Join("", Enumerable.ToArray(Enumerable.Repeat<string>("#", iDigits))), CultureInfo.InvariantCulture);
        }
    }

    public class UnitFormattableString
    {
        private UnitsManager m_UnitsManager;
        string m_Str;

        public UnitFormattableString(UnitsManager UM, string Str)
        {
            m_Str = Str;
            UnitsManager = UM;
        }
        public UnitFormattableString(UnitsManager UM)
        {
            UnitsManager = UM;
        }
        public UnitsManager UnitsManager
        {
            get { return m_UnitsManager; }
            set { m_UnitsManager = value; }
        }
        public string Format(string format, params object[] args)
        {
            // Builds a new provider for each call from the current UnitsManager.
            return string.Format(new UnitFormatProvider(UnitsManager), format, args);
        }
    }
}
