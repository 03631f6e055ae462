using System;
using System.Linq;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace JointDesignUtils
{
    /// <summary>
    /// Numeric, point and joint helpers shared by the section, capacity and report code.
    /// </summary>
    public class Utils : UtilsBase
    {
        /// <summary>
        /// Absolute tolerance under which two doubles count as equal.
        /// </summary>
        public const double EQUALITY_TOLERANCE = 1e-6;

        /// <summary>
        /// True when the two values differ by less than EQUALITY_TOLERANCE.
        /// </summary>
        public static bool Equals(double dfValue1, double dfValue2)
        {
            return Math.Abs(dfValue1 - dfValue2) < EQUALITY_TOLERANCE;
        }

        /// <summary>
        /// True when dfMin &lt;= dfValue &lt;= dfMax, the ends compared with Equals.
        /// </summary>
        public static bool dblValueBetween(double dfValue, double dfMin, double dfMax)
        {
            return (dfValue > dfMin || Equals(dfValue, dfMin)) && (dfValue < dfMax || Equals(dfValue, dfMax));
        }

        /// <summary>
        /// Orders the points by ascending projection on vDirection.
        /// </summary>
        public static void SortPoints(ref IPoint3dArray points, IVector3d vDirection)
        {
            IPoint3dArray given = points;
            IPoint3dArray sorted = (IPoint3dArray)new DSCGEOMCOMLib.Point3dArray();
            foreach (IPoint3d pt in Enumerable.Range(0, given.Count).Select(i => given[i])
                .OrderBy(p => p.x * vDirection.x + p.y * vDirection.y + p.z * vDirection.z))
            {
                sorted.Add(pt);
            }
            points = sorted;
        }

        /// <summary>
        /// Gives a new point at ptFrom + vDirection * dfDistance; ptFrom is left as it was.
        /// </summary>
        public static void movePoint(IPoint3d ptFrom, IVector3d vDirection, double dfDistance, out IPoint3d ptResult)
        {
            IPoint3d ptMoved = (IPoint3d)new DSCGEOMCOMLib.Point3d();
            ptMoved.Create(ptFrom.x + vDirection.x * dfDistance, ptFrom.y + vDirection.y * dfDistance, ptFrom.z + vDirection.z * dfDistance);
            ptResult = ptMoved;
        }

        /// <summary>
        /// The profile's table moment of inertia Iy, 0 when the profile has no table values.
        /// </summary>
        public static double getMomentOfInertia(IProfType profType)
        {
            IProfCalcVal val = profType.getStructuralDataInfo();
            return val != null ? val.Iy : 0;
        }

        /// <summary>
        /// Finds the member of T named sName, with or without the enum's leading "k"; false when none is.
        /// </summary>
        public static bool GetEnumFromString<T>(string sName, out T value) where T : struct
        {
            foreach (T member in Enum.GetValues(typeof(T)))
            {
                string sMember = member.ToString();
                if (sMember == sName || sMember == "k" + sName)
                {
                    value = member;
                    return true;
                }
            }
            value = default;
            return false;
        }

        /// <summary>
        /// The joint's parameter of that name as its boxed value, or defaultValue when the joint has none.
        /// </summary>
        public static object getJointParameter(StressModuleJoint joint, string sName, object defaultValue)
        {
            return joint.GetParameter(sName) ?? defaultValue;
        }

        /// <summary>
        /// The tensile stress area of a bolt of that diameter from the host's bolt data, 0 for an
        /// unknown diameter. sName is the bolt parameter's name; the area depends on the diameter only.
        /// </summary>
        public static void getBoltTensileStressArea(string sName, double dfDiameter, out double dfArea)
        {
            dfArea = AstorJointsCalculation.Instance.getTensileStressArea(dfDiameter);
        }

        /// <summary>
        /// A copy of the joint's location.
        /// </summary>
        public static void getJointLocalization(StressModuleJoint joint, out IPoint3d ptLocation)
        {
            ptLocation = (IPoint3d)new DSCGEOMCOMLib.Point3d();
            ptLocation.setFrom(joint.Location);
        }

        /// <summary>
        /// The host's ID of the joint's input object, as text.
        /// </summary>
        public static string GetAstID(StressModuleJoint joint, IAstObject astObject)
        {
            return joint.GetObjectID(astObject);
        }
    }
}
