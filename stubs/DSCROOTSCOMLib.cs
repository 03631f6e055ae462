// Stand-in for the host application's unit object library: a plain unit value that the units
// settings fill.
using Autodesk.AdvanceSteel.DotNetRoots.UnitsNet;

namespace DSCROOTSCOMLib
{
    public interface Unit : IUnit
    {
    }

    /// <summary>
    /// A unit holding a factor, a symbol and a precision; empty until the settings fill it.
    /// </summary>
    public class UnitClass : Unit
    {
        private double m_dPrecision = 1;

        public UnitClass()
        {
            Factor = 1;
            Symbol = "";
        }

        public double Factor { get; set; }

        public string Symbol { get; set; }

        public double getPrecision()
        {
            return m_dPrecision;
        }

        public void setPrecision(double dPrecision)
        {
            m_dPrecision = dPrecision;
        }
    }
}
