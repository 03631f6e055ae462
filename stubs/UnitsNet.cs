// Stand-in for the host application's units settings: the unit shown to the user for each kind of
// value (its factor from the library's base unit, its symbol and its precision).
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.DotNetRoots.UnitsNet
{
    /// <summary>
    /// A unit shown to the user: Factor is how many base units one shown unit holds (kN: 1000);
    /// the precision is a power of ten (100 for two decimals).
    /// </summary>
    public interface IUnit
    {
        double Factor { get; set; }
        string Symbol { get; set; }
        double getPrecision();
        void setPrecision(double dPrecision);
    }

    /// <summary>
    /// The shown unit of each unit type, keyed by the host's numeric unit type code.
    /// </summary>
    public class UnitsSettings
    {
        private const int ANGLE_UNIT_TYPE = 1;

        private readonly Dictionary<int, (double dFactor, string sSymbol, double dPrecision)> m_aUnits = new();

        /// <summary>
        /// Starts with mm, degrees, kg, cm2, cm3, kN, kN*m, kg/m, cm2/m, N/mm2, cm3, cm4 and kN*m.
        /// </summary>
        public UnitsSettings()
        {
            setUnit(0, 1, "mm", 100);
            setUnit(1, Math.PI / 180, "deg", 100);
            setUnit(2, 1, "kg", 100);
            setUnit(3, 100, "cm2", 100);
            setUnit(4, 1000, "cm3", 100);
            setUnit(5, 1000, "kN", 100);
            setUnit(6, 1e6, "kN*m", 100);
            setUnit(7, 0.001, "kg/m", 100);
            setUnit(8, 0.1, "cm2/m", 100);
            setUnit(9, 1, "N/mm2", 100);
            setUnit(10, 1000, "cm3", 100);
            setUnit(11, 10000, "cm4", 100);
            setUnit(12, 1e6, "kN*m", 100);
        }

        public void setUnit(int nUnitType, double dFactor, string sSymbol, double dPrecision)
        {
            m_aUnits[nUnitType] = (dFactor, sSymbol, dPrecision);
        }

        /// <summary>
        /// Fills unit with the settings of the unit type.
        /// </summary>
        public void getUnit(int nUnitType, IUnit unit)
        {
            var data = m_aUnits[nUnitType];
            unit.Factor = data.dFactor;
            unit.Symbol = data.sSymbol;
            unit.setPrecision(data.dPrecision);
        }

        public void getUnitOfAngle(IUnit unit)
        {
            getUnit(ANGLE_UNIT_TYPE, unit);
        }
    }
}
