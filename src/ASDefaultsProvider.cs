/*
 * Serves default values to joint design code through IDefaultsProvider, passing each lookup
 * unchanged to the AstorSettings singleton and the concrete bearing strength lookup to
 * AstorJointsCalculation. Values are looked up either by one key or by a class number plus a name.
 * One shared instance is handed out through Instance, and since every member is virtual, a
 * subclass can override single lookups.
 */
using System;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace JointDesignUtils
{
    public class ASDefaultsProvider : IDefaultsProvider
    {
        private static ASDefaultsProvider _Instance = null;
        public static ASDefaultsProvider Instance
        {
            get
            {
                // An instance is created here only if none exists yet; one built earlier with new
                // is returned instead.
                if (_Instance == null)
                {
                    _Instance = new ASDefaultsProvider();
                }
                return _Instance;
            }
        }

        public ASDefaultsProvider()
        {
            // Each new instance, including a subclass, replaces the shared one, so Instance
            // returns the most recently constructed provider.
            _Instance = this;
        }

        public virtual String GetDefaultString(String key)
        {
            return AstorSettings.Instance.GetDefaultString(key);
        }

        public virtual String GetDefaultString(int defaultClass, String defaultName)
        {
            return AstorSettings.Instance.GetDefaultString(defaultClass, defaultName);
        }

        public virtual double GetDefaultDouble(String key)
        {
            return AstorSettings.Instance.GetDefaultDouble(key);
        }

        public virtual double GetDefaultDouble(int defaultClass, String defaultName)
        {
            return AstorSettings.Instance.GetDefaultDouble(defaultClass, defaultName);
        }

        public virtual int GetDefaultInt(String key)
        {
            return AstorSettings.Instance.GetDefaultInt(key);
        }

        public virtual int GetDefaultInt(int defaultClass, String defaultName)
        {
            return AstorSettings.Instance.GetDefaultInt(defaultClass, defaultName);
        }

        public virtual void GetAnchorDefaults(int key, out string strAnchorType, out string strAnchorAssembly, out string strAnchorGrade, out double dAnchorDiameter, out double dAnchorLength)
        {
            AstorSettings.Instance.GetAnchorDefaults(key, out strAnchorType, out strAnchorAssembly, out strAnchorGrade, out  dAnchorDiameter,  out  dAnchorLength);
        }

        public virtual double getDesignBearingStrength(String sConcreteClass, out double dEc)
        {
            // Both the returned strength and dEc come from AstorJointsCalculation.
            return AstorJointsCalculation.Instance.getDesignBearingStrength(sConcreteClass, out dEc);
        }

    }
}
