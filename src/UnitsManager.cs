using System;
using System.Globalization;
using Autodesk.AdvanceSteel.DotNetRoots.UnitsNet;

namespace JointDesignUtils
{
    /// <summary>
    /// Writes values given in the library's base units (mm, N, N·mm, N/mm²) in the units that the
    /// host's units settings hold for each UnitType.
    /// </summary>
    public class UnitsManager
    {
        private UnitsSettings m_UnitsSettings;

        public UnitsManager(UnitsSettings unitsSettings)
        {
            m_UnitsSettings = unitsSettings;
        }

        /// <summary>
        /// The host's units settings.
        /// </summary>
        public UnitsSettings ASUnitsManager
        {
            get { return m_UnitsSettings; }
        }

        /// <summary>
        /// The value converted to the unit shown for eType, at that unit's precision and followed by
        /// its symbol, e.g. 12500 N as "12.50 kN".
        /// </summary>
        public string GetDisplayString(UnitType eType, double dfValue)
        {
            IUnit unit = (IUnit)new DSCROOTSCOMLib.UnitClass();
            m_UnitsSettings.getUnit((int)eType, unit);
            int nDecimals = (int)Math.Round(Math.Log10(unit.getPrecision()));
            return (dfValue / unit.Factor).ToString("F" + nDecimals, CultureInfo.InvariantCulture) + " " + unit.Symbol;
        }
    }
}
