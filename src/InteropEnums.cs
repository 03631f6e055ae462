using System.Linq;

namespace JointDesignUtils
{
    #region enums
    #region BoltThreadCondition
    /// <summary>
    /// Used to Indicate if bolt threads are included or excluded.
    /// </summary>
    public enum eBoltThreadCondition
    {
        /// <summary>
        /// Numeric values are passed across interop, so N must stay 0 and X must stay 1.
        /// </summary>
        N = 0,      // Indicates Not Included (threads excluded)
        X = 1		// Indicates Included (thread included)
    }
    #endregion

    #region eDetailedReportFormat
    /// <summary>
    /// Used to Indicate if format of the detailed report
    /// </summary>
    public enum eDetailedReportFormat
    {
        /// <summary>
        /// Values are exchanged as integers, so keep the explicit numbering when adding formats.
        /// </summary>
        RTF = 0,
        HTML = 1
    }
    #endregion
    #region eTextReportFormat
    public enum eTextReportFormat
    {
        ShortTxt = 0,
        LongTxt = 1
    }
    #endregion

    #region UnitType
    /// <summary>
    /// Used to Indicate the type of unit.
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// Numeric codes are shared with the host, so new kinds go at the end with a new value.
        /// </summary>
        kDistance = 0,			// Distance unit type, derived from basic unit
        kAngle = 1,				// Plane angle unit type, derived from basic unit
        kWeight = 2,			// Mass unit type, derived from basic unit
        kArea = 3,				// area unit type, derived from basic unit
        kVolume = 4,			// volume, derived from basic unit
        kForce = 5,				// mass * distance / (time * time), derived from basic unit
        kMoment = 6,			// (mass * distance * distance) /(time * time) derived from basic unit
        kWeightPerDistance = 7,	// mass / distance, derived from basic unit
        kAreaPerDistance = 8,	// area (distance * distance)/distance, derived from basic unit
        kStress = 9,			// mass/(distance * time * time) , derived from basic unit
        kSectionModulus = 10,	// distance * distance * distance, derived from basic unit
        kMomentInertia = 11,	// distance* distance * distance * distance, derived from basic unit
        kRotationalStiffness = 12//(mass*distance*distance)/(time*time*radians), derived from basic unit
    }
    #endregion
    #endregion
}
