using System.IO;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.UnitsNet;
using JointDesignUtils;
using Xunit;

// Tests change the stand-ins' shared tables and ASDefaultsProvider.Instance: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JointDesignUtils.Tests
{
    /// <summary>
    /// Objects that the tests set up the way a joint-design module gets them from the host.
    /// </summary>
    public static class Fixtures
    {
        public static IPoint3d Point(double dfX, double dfY, double dfZ = 0)
        {
            IPoint3d pt = new DSCGEOMCOMLib.Point3d();
            pt.Create(dfX, dfY, dfZ);
            return pt;
        }

        /// <summary>
        /// A 6 m beam along world X of a profile in the stand-in's table, in S355 unless told.
        /// </summary>
        public static Beam MakeBeam(string sFamily, string sName, string sMaterial = "S355", params eClassType[] kinds)
        {
            var profType = new DSCPROFILESACCESSCOMLib.ProfType();
            profType.createProfType(sFamily, sName);
            return new Beam(sName, profType, sMaterial, Point(0, 0), Point(6000, 0), kinds);
        }

        public static UnitsManager Units()
        {
            return new UnitsManager(new UnitsSettings());
        }

        /// <summary>
        /// A new empty folder for a test's output files.
        /// </summary>
        public static string NewFolder()
        {
            string sFolder = Path.Combine(Path.GetTempPath(), "JointDesignUtils.Tests", Path.GetRandomFileName());
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }
    }
}
