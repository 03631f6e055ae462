/*
 * Collects check results and keeps the worst one of each kind. Each setCapacity call passes a
 * value dfVal1, a limit dfVal2 and the chapter and section names of the check. For force, moment
 * and axial force checks it counts cases where the value exceeds the limit and tracks the smallest
 * and largest absolute ratio. It also remembers the highest ratio per kind together with its limit
 * and names. setNecessaryValuesFrom folds another calculator's results into this one, and
 * resetValues returns the instance to its starting state.
 */
using System;


namespace JointDesignUtils
{
  public class ConnectionCapacityCalculator
{
    private double m_dfMaxM;
    private double m_dfMaxN;
    private double m_dfMaxV;
    private double m_dfMRatio;
    private double m_dfPRatio;
    private double m_dfVRatio;
    private string m_sChapterNameForMaxM;
    private string m_sSectionNameForMaxM;
    private string m_sChapterNameForMaxN;
    private string m_sSectionNameForMaxN;
    private string m_sChapterNameForMaxV;
    private string m_sSectionNameForMaxV;
    private double m_dfRatioMax;
    private double m_dfRatioMin;
    private int m_nNumberOfErrors;

    public ConnectionCapacityCalculator()
    {
        m_dfMaxM = 0.0;
        m_dfMaxN = 0.0;
        m_dfMaxV = 0.0;
        m_dfMRatio = 0.0;
        m_dfPRatio = 0.0;
        m_dfVRatio = 0.0;
        m_sChapterNameForMaxM = "";
        m_sSectionNameForMaxM = "";
        m_sChapterNameForMaxN = "";
        m_sSectionNameForMaxN = "";
        m_sChapterNameForMaxV = "";
        m_sSectionNameForMaxV = "";

        m_dfRatioMax = 0.0;
        // RatioMin starts at double.MaxValue so that the first tracked ratio below it replaces it.
        // It stays at MaxValue until a check with a non-zero limit arrives.
        m_dfRatioMin = double.MaxValue;
        m_nNumberOfErrors = 0;
    }

    public void setCapacity(string sType, double dfVal1, double dfVal2, string sChapterName, string sSectionName)
    {
        // The ratio is computed before any type check, and for other sType strings it goes unused
        // and nothing changes. With dfVal2 0 the ratio is infinity or NaN: RatioMin and RatioMax
        // skip it, but the per-kind checks below can still take an infinite ratio.
        double ratio = dfVal1 / dfVal2;
        if ("Inequality_Force" == sType || "Inequality_Moment" == sType || "Inequality_AxialForce" == sType)
        {
            if (dfVal1 > dfVal2)
            {
                ++m_nNumberOfErrors;
            }
            if (!Utils.Equals(dfVal2, 0.0))
            {
                double dAbsRatio = Math.Abs(ratio);
                if (dAbsRatio > m_dfRatioMax && !Utils.Equals(dAbsRatio, m_dfRatioMax))
                {
                    m_dfRatioMax = dAbsRatio;
                }

                if (dAbsRatio < m_dfRatioMin && !Utils.Equals(dAbsRatio, m_dfRatioMin))
                {
                    m_dfRatioMin = dAbsRatio;
                }
            }
        }

        // Only a strictly higher ratio, one that Utils.Equals does not count as equal, replaces
        // the stored maximum, so on ties the earlier check keeps its names. The per-kind ratio
        // keeps its sign and starts at 0, so negative ratios never set it. Example: after 50/100,
        // a call with 80/100 sets VRatio to 0.8 and MaxV to 100. A later 120/100 adds one error
        // and raises VRatio to 1.2.
        if ("Inequality_Force" == sType && ratio > m_dfVRatio && !Utils.Equals(ratio, m_dfVRatio))
        {
            m_dfVRatio = ratio;
            m_dfMaxV = dfVal2;
            m_sChapterNameForMaxV = sChapterName;
            m_sSectionNameForMaxV = sSectionName;
        }
        if ("Inequality_AxialForce" == sType && ratio > m_dfPRatio && !Utils.Equals(ratio, m_dfPRatio))
        {
            m_dfPRatio = ratio;
            m_dfMaxN = dfVal2;
            m_sChapterNameForMaxN = sChapterName;
            m_sSectionNameForMaxN = sSectionName;
        }
        if ("Inequality_Moment" == sType && ratio > m_dfMRatio && !Utils.Equals(ratio, m_dfMRatio))
        {
            m_dfMRatio = ratio;
            m_dfMaxM = dfVal2;
            m_sChapterNameForMaxM = sChapterName;
            m_sSectionNameForMaxM = sSectionName;
        }
    }

    public double MaxM
    {
        get { return m_dfMaxM; }
    }
    public double MaxN
    {
        get { return m_dfMaxN; }
    }
    public double MaxV
    {
        get { return m_dfMaxV; }
    }
    public double MRatio
    {
        get { return m_dfMRatio; }
    }
    public double PRatio
    {
        get { return m_dfPRatio; }
    }
    public double VRatio
    {
        get { return m_dfVRatio; }
    }
    public string ChapterNameForMaxM
    {
        get { return m_sChapterNameForMaxM; }
    }
    public string ChapterNameForMaxN
    {
        get { return m_sChapterNameForMaxN; }
    }
    public string ChapterNameForMaxV
    {
        get { return m_sChapterNameForMaxV; }
    }
    public string SectionNameForMaxM
    {
        get { return m_sSectionNameForMaxM; }
    }
    public string SectionNameForMaxN
    {
        get { return m_sSectionNameForMaxN; }
    }
    public string SectionNameForMaxV
    {
        get { return m_sSectionNameForMaxV; }
    }
    public double RatioMax
    {
        get { return m_dfRatioMax; }
    }
    public double RatioMin
    {
        get { return m_dfRatioMin; }
    }
    public int NumberOfErrors
    {
        get { return m_nNumberOfErrors; }
    }

    /// <summary>
    /// Restores the constructor's state, including RatioMin back to double.MaxValue, so the
    /// instance can collect a new set of checks.
    /// </summary>
    public void resetValues()
    {
        m_dfMaxM = 0.0;
        m_dfMaxN = 0.0;
        m_dfMaxV = 0.0;
        m_dfMRatio = 0.0;
        m_dfPRatio = 0.0;
        m_dfVRatio = 0.0;
        m_sChapterNameForMaxM = "";
        m_sSectionNameForMaxM = "";
        m_sChapterNameForMaxN = "";
        m_sSectionNameForMaxN = "";
        m_sChapterNameForMaxV = "";
        m_sSectionNameForMaxV = "";

        m_dfRatioMin = double.MaxValue;
        m_dfRatioMax = 0.0;
        m_nNumberOfErrors = 0;
    }

    /// <summary>
    /// Error counts add up. Each per-kind ratio is taken from ccc only when it is strictly higher,
    /// and it brings along ccc's limit and names. RatioMax is taken only when larger, and RatioMin
    /// only when smaller. Merging a freshly reset calculator therefore changes nothing, and a null
    /// ccc throws on the first line.
    /// </summary>
    public void setNecessaryValuesFrom(ConnectionCapacityCalculator ccc)
    {
        m_nNumberOfErrors += ccc.m_nNumberOfErrors;
        if (ccc.m_dfMRatio > m_dfMRatio && !Utils.Equals(ccc.m_dfMRatio, m_dfMRatio))
        {
            m_dfMRatio = ccc.MRatio;
            m_dfMaxM = ccc.MaxM;
            m_sChapterNameForMaxM = ccc.ChapterNameForMaxM;
            m_sSectionNameForMaxM = ccc.SectionNameForMaxM;
        }
        if (ccc.m_dfPRatio > m_dfPRatio && !Utils.Equals(ccc.m_dfPRatio, m_dfPRatio))
        {
            m_dfPRatio = ccc.PRatio;
            m_dfMaxN = ccc.MaxN;
            m_sChapterNameForMaxN = ccc.ChapterNameForMaxN;
            m_sSectionNameForMaxN = ccc.SectionNameForMaxN;
        }
        if (ccc.m_dfVRatio > m_dfVRatio && !Utils.Equals(ccc.m_dfVRatio, m_dfVRatio))
        {
            m_dfVRatio = ccc.VRatio;
            m_dfMaxV = ccc.MaxV;
            m_sChapterNameForMaxV = ccc.ChapterNameForMaxV;
            m_sSectionNameForMaxV = ccc.SectionNameForMaxV;
        }
        if (ccc.m_dfRatioMax > m_dfRatioMax && !Utils.Equals(ccc.m_dfRatioMax, m_dfRatioMax))
        {
            m_dfRatioMax = ccc.m_dfRatioMax;
        }

        if (ccc.m_dfRatioMin < m_dfRatioMin && !Utils.Equals(ccc.m_dfRatioMin, m_dfRatioMin))
        {
            m_dfRatioMin = ccc.m_dfRatioMin;
        }
    }
}
}
