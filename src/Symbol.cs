using System;
using JointDesignUtils;

namespace JointDesignUtils
{
    /// <summary>
    /// Summary description for Symbol.
    /// </summary>
    public struct Symbol
    {
        /// <summary>
        /// String name of symbol
        /// </summary>
        public string m_name;

        /// <summary>
        /// Value of symbol
        /// </summary>
        public double m_value;

        /// <summary>
        /// Quantity type of symbol
        /// </summary>
        public QType m_type;

        /// <summary>
        /// convenience method to easily get to the string
        /// </summary>
        /// <returns>String name of symbol</returns>
        public override string ToString()
        {
            return m_name;
        }
    }
}
