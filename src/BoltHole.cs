/*
 * Holds hole sizing data for one bolt across several connected objects. There is one entry per
 * object in four parallel arrays for horizontal and vertical length and offset, plus a safety
 * tolerance set by the design system, an oversized diameter and a hole tolerance. The constructor
 * fills every slot with the bolt diameter and zero offsets. It then reads the oversized diameter
 * and the hole tolerance from the AstorJointsCalculation and ASDefaultsProvider singletons. Every
 * value stays writable through its property afterwards.
 */
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;


namespace JointDesignUtils
{
  public class BoltHole
{
    private DesignSystem m_DesignSystem;
    private int m_nNumberOfConnectedObjs;
    private double m_dSafetyTolerance;
    private double[] m_HorizontalLength;
    private double[] m_VerticalLength;
    private double[] m_HorizontalOffset;
    private double[] m_VerticalOffset;
    private double m_dOversizedDiameter;
    private double m_dHoleTolerance;

    /// <summary>
    /// A negative nNoConnObjs makes the array allocations throw OverflowException, and 0 leaves all
    /// four arrays empty.
    /// </summary>
    public BoltHole(DesignSystem _DesignSystem, double dDiameter, int nNoConnObjs)
    {
        m_DesignSystem = _DesignSystem;
        m_nNumberOfConnectedObjs = nNoConnObjs;
        // Any design system other than Metric takes the 1/16 inch tolerance.
        if (m_DesignSystem == DesignSystem.Metric)
        {
            m_dSafetyTolerance = 2.0;  // in mm
        }
        else
        {
            m_dSafetyTolerance = 1.5875;  // 1/16 inch, in mm
        }
        m_VerticalLength = new double[m_nNumberOfConnectedObjs];
        m_HorizontalLength = new double[m_nNumberOfConnectedObjs];
        m_VerticalOffset = new double[m_nNumberOfConnectedObjs];
        m_HorizontalOffset = new double[m_nNumberOfConnectedObjs];
        for (int i = 0; i < m_nNumberOfConnectedObjs; ++i)
        {
            m_VerticalLength[i] = dDiameter;
            m_HorizontalLength[i] = dDiameter;
            m_VerticalOffset[i] = 0.0;
            m_HorizontalOffset[i] = 0.0;
        }

        m_dOversizedDiameter = AstorJointsCalculation.Instance.getOversizedHoleDiameter(dDiameter);
        m_dHoleTolerance = ASDefaultsProvider.Instance.GetDefaultDouble(401, "HoleTolerance");
    }
    /// <summary>
    /// Setting this count does not resize the four arrays, which keep the length given to the
    /// constructor.
    /// </summary>
    public int NoConnObjs
    {
        get { return m_nNumberOfConnectedObjs; }
        set { m_nNumberOfConnectedObjs = value; }
    }
    /// <summary>
    /// The array getters return the arrays themselves, so writing an element through them changes
    /// this hole's data.
    /// </summary>
    public double[] VertOffset
    {
        get { return m_VerticalOffset; }
        set { m_VerticalOffset = value; }
    }
    public double[] HorizOffset
    {
        get { return m_HorizontalOffset; }
        set { m_HorizontalOffset = value; }
    }
    public double SafetyTolerance
    {
        get { return m_dSafetyTolerance; }
        set { m_dSafetyTolerance = value; }
    }
    public double[] HorizLength
    {
        get { return m_HorizontalLength; }
        set { m_HorizontalLength = value; }
    }
    public double[] VertLength
    {
        get { return m_VerticalLength; }
        set { m_VerticalLength = value; }
    }
    public double OversizedHoleDiameter
    {
        get { return m_dOversizedDiameter; }
        set { m_dOversizedDiameter = value; }
    }
    public double HoleTolerance
    {
        get { return m_dHoleTolerance; }
        set { m_dHoleTolerance = value; }
    }
}
}
