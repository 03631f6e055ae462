/*
 * Declares enums for the design system and the standard, plus an interface that hands out default
 * strings, doubles and integers, each found either by one string key or by an integer class and a
 * name.
 */
using System;

namespace JointDesignUtils
{
    #region enums
    public enum DesignSystem
    {
        Metric,
        Imperial
    }

    public enum NAStandard
    {
        LRFD,
        ASD
    }
    #endregion

    public interface IDefaultsProvider
    {
        String GetDefaultString(String key);
        String GetDefaultString(int defaultClass, String defaultName);
        double GetDefaultDouble(String key);
        double GetDefaultDouble(int defaultClass, String defaultName);
        int GetDefaultInt(String key);
        int GetDefaultInt(int defaultClass, String defaultName);
        /// <summary>
        /// Anchor defaults come back together as five out values for one integer key.
        /// </summary>
        void GetAnchorDefaults(int key, out String strAnchorType, out String strAnchorAssembly,
out String strAnchorGrade, out double dAnchorDiameter, out double dAnchorLength);
    }
}
