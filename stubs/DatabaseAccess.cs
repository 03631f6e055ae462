// Stand-in for the host application's settings, joint-calculation data and prompt texts (the
// DatabaseAccess namespace). The host's databases are not rebuilt: each class answers from small
// tables of its own, which the example and tests may extend.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    /// <summary>
    /// The host's default settings, by key or by class and name, and its anchor defaults.
    /// </summary>
    public class AstorSettings
    {
        private readonly Dictionary<string, object> m_aDefaultsByKey = new Dictionary<string, object>
        {
            { "BoltGrade", "8.8" },
            { "BoltDiameter", 20.0 },
            { "BoltCount", 4 }
        };
        private readonly Dictionary<(int, string), object> m_aDefaultsByClass = new Dictionary<(int, string), object>
        {
            { (401, "HoleTolerance"), 2.0 }
        };
        private readonly Dictionary<int, (string, string, string, double, double)> m_aAnchors =
            new Dictionary<int, (string, string, string, double, double)>
        {
            { 1, ("Anchor bolt", "Nut and washer", "4.6", 20.0, 300.0) },
            { 2, ("Anchor bolt", "Nut and washer", "8.8", 24.0, 400.0) }
        };

        /// <summary>The shared instance.</summary>
        public static AstorSettings Instance { get; } = new AstorSettings();

        public string GetDefaultString(string key) => ToText(Find(m_aDefaultsByKey, key));
        public string GetDefaultString(int defaultClass, string name) => ToText(Find(m_aDefaultsByClass, (defaultClass, name)));
        public double GetDefaultDouble(string key) => Convert.ToDouble(Find(m_aDefaultsByKey, key) ?? 0.0, CultureInfo.InvariantCulture);
        public double GetDefaultDouble(int defaultClass, string name) => Convert.ToDouble(Find(m_aDefaultsByClass, (defaultClass, name)) ?? 0.0, CultureInfo.InvariantCulture);
        public int GetDefaultInt(string key) => Convert.ToInt32(Find(m_aDefaultsByKey, key) ?? 0, CultureInfo.InvariantCulture);
        public int GetDefaultInt(int defaultClass, string name) => Convert.ToInt32(Find(m_aDefaultsByClass, (defaultClass, name)) ?? 0, CultureInfo.InvariantCulture);

        /// <summary>
        /// The anchor defaults stored under key; empty strings and zeros when there are none.
        /// </summary>
        public void GetAnchorDefaults(int key, out string type, out string assembly, out string grade, out double diameter, out double length)
        {
            if (!m_aAnchors.TryGetValue(key, out var anchor))
            {
                anchor = ("", "", "", 0.0, 0.0);
            }
            (type, assembly, grade, diameter, length) = anchor;
        }

        /// <summary>Adds or replaces a default read by key.</summary>
        public void SetDefault(string key, object value) => m_aDefaultsByKey[key] = value;

        /// <summary>Adds or replaces a default read by class and name.</summary>
        public void SetDefault(int defaultClass, string name, object value) => m_aDefaultsByClass[(defaultClass, name)] = value;

        private static object Find<TKey>(Dictionary<TKey, object> table, TKey key)
        {
            return table.TryGetValue(key, out object value) ? value : null;
        }

        private static string ToText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
    }

    /// <summary>
    /// The host's joint-calculation data: hole sizes, concrete strengths, bolt areas, resource
    /// texts, report pictures and the parameter descriptions of the design modules.
    /// </summary>
    public class AstorJointsCalculation
    {
        private readonly Dictionary<string, string> m_aResources = new Dictionary<string, string>
        {
            { "WeldFlange", "Flange weld thickness" },
            { "WeldWeb", "Web weld thickness" }
        };
        private readonly Dictionary<string, string> m_aResourcesEC3 = new Dictionary<string, string>
        {
            { "WeldFlange", "Flange weld throat a_f" },
            { "WeldWeb", "Web weld throat a_w" }
        };
        private readonly Dictionary<string, string[]> m_aPictures = new Dictionary<string, string[]>
        {
            { "EC3_BasePlate", new[] { "Front", "Side" } }
        };
        private readonly Dictionary<string, List<(string, string, int)>> m_aParameters =
            new Dictionary<string, List<(string, string, int)>>(StringComparer.OrdinalIgnoreCase)
        {
            { "EC3BASEPLATE_NSAMODULE", new List<(string, string, int)>
                {
                    ("Base plate thickness", "BasePlateThickness", 1),
                    ("Number of anchors", "AnchorCount", 0)
                }
            }
        };
        // Tensile stress areas As (mm²) of the metric bolts by nominal diameter (mm), after ISO 898-1.
        private readonly Dictionary<double, double> m_aTensileStressAreas = new Dictionary<double, double>
        {
            { 12, 84.3 }, { 14, 115 }, { 16, 157 }, { 18, 192 }, { 20, 245 }, { 22, 303 },
            { 24, 353 }, { 27, 459 }, { 30, 561 }, { 33, 694 }, { 36, 817 }
        };

        /// <summary>The shared instance.</summary>
        public static AstorJointsCalculation Instance { get; } = new AstorJointsCalculation();

        /// <summary>
        /// The bolt diameter plus the oversize clearance of EN 1090-2: 3 mm up to M12, 4 mm for
        /// M14 to M22, 6 mm for M24 and 8 mm from M27.
        /// </summary>
        public double getOversizedHoleDiameter(double dDiameter)
        {
            if (dDiameter <= 12) return dDiameter + 3;
            if (dDiameter <= 22) return dDiameter + 4;
            if (dDiameter <= 24) return dDiameter + 6;
            return dDiameter + 8;
        }

        /// <summary>
        /// For a class written "Cfck/fcube" (e.g. "C25/30"), returns fck / 1.5 and sets dEc to
        /// 22000·((fck + 8) / 10)^0.3, both in N/mm²; an unreadable class gives 0 and dEc 0.
        /// </summary>
        public double getDesignBearingStrength(string sConcreteClass, out double dEc)
        {
            dEc = 0.0;
            if (sConcreteClass == null || !sConcreteClass.StartsWith("C") || !sConcreteClass.Contains('/')
                || !double.TryParse(sConcreteClass.Substring(1, sConcreteClass.IndexOf('/') - 1),
                    NumberStyles.Float, CultureInfo.InvariantCulture, out double dfFck))
            {
                return 0.0;
            }
            dEc = 22000.0 * Math.Pow((dfFck + 8.0) / 10.0, 0.3);
            return dfFck / 1.5;
        }

        /// <summary>The tensile stress area As (mm²) of a metric bolt, M12 to M36; 0 for other diameters.</summary>
        public double getTensileStressArea(double dDiameter)
        {
            return m_aTensileStressAreas.TryGetValue(dDiameter, out double dfArea) ? dfArea : 0.0;
        }

        /// <summary>The text of a resource key, or null when absent.</summary>
        public string getResourceValue(string key) => m_aResources.TryGetValue(key, out string s) ? s : null;

        /// <summary>The EC3 text of a resource key, or null when absent.</summary>
        public string getResourceValueEC3(string key) => m_aResourcesEC3.TryGetValue(key, out string s) ? s : null;

        /// <summary>The picture types of a design module; empty when it has none.</summary>
        public string[] GetJointDesignReportPictures(string moduleName)
        {
            return m_aPictures.TryGetValue(moduleName, out string[] names) ? (string[])names.Clone() : new string[0];
        }

        /// <summary>
        /// The descriptions, parameter expressions and unit types of the module named by prefix
        /// (e.g. "EC3BASEPLATE_NSAMODULE", case ignored); empty lists when unknown.
        /// </summary>
        public void getJointParametersDescription(string prefix, out List<string> descriptions, out List<string> parameters, out List<int> unitTypes)
        {
            descriptions = new List<string>();
            parameters = new List<string>();
            unitTypes = new List<int>();
            if (!m_aParameters.TryGetValue(prefix, out var rows)) return;
            foreach (var (sDescription, sParameter, nUnitType) in rows)
            {
                descriptions.Add(sDescription);
                parameters.Add(sParameter);
                unitTypes.Add(nUnitType);
            }
        }

        /// <summary>Appends one row to the parameter description of the module named by prefix.</summary>
        public void AddJointParameterDescription(string prefix, string description, string parameter, int unitType)
        {
            if (!m_aParameters.TryGetValue(prefix, out var rows))
            {
                m_aParameters[prefix] = rows = new List<(string, string, int)>();
            }
            rows.Add((description, parameter, unitType));
        }
    }

    /// <summary>
    /// The host's prompt texts by id: report texts (UPS) and interface texts (GUI).
    /// </summary>
    public class AstCrtlDb
    {
        private readonly Dictionary<int, string> m_aUpsPrompts = new Dictionary<int, string>
        {
            { 41, "Wall" }, { 42, "Slab" }, { 43, "Isolated footing" }, { 178, "Parameter" },
            { 13115, "Profile data was not provided properly, please provide these information first" },
            { 14402, "Material" }, { 18210, "Member Astor ID" }, { 31102, "Width" }, { 31152, "Height" },
            { 33112, "Concrete beam" }, { 41200, "Bending" }, { 41201, "Normal" }, { 41202, "Shear" },
            { 83732, "Validation of principal dimensions" }, { 87826, "Value" }, { 88491, "Concrete element" },
            { 96835, "Element No." }, { 96836, "Element name" }, { 96837, "Web thickness" },
            { 96838, "Flange thickness" }, { 96839, "Radius" }, { 96840, "Joint weld thickness" },
            { 96841, "Parameter" }, { 96843, "Internal forces" }, { 96844, "Load Case" }, { 96845, "Warnings" },
            { 96846, "Error: Please review the input data." }, { 96847, "Conclusion" },
            { 97101, "Specified connection elements" }, { 97102, "Steel parameters" }, { 97103, "Area (A)" },
            { 97104, "Shear area (Avz)" }, { 97105, "Moment of inertia (Iy)" },
            { 97106, "Elastic section modulus (Wy)" }, { 97107, "Plastic section modulus (Wy,pl)" },
            { 97108, "Plastic section modulus (Wz,pl)" },
            { 97109, "To be able to analyze the joint you must set and select at least one set of internal forces for that module" }
        };
        private readonly Dictionary<int, string> m_aGuiPrompts = new Dictionary<int, string>
        {
            { 89203, "Overlapping" }
        };

        /// <summary>The shared instance.</summary>
        public static AstCrtlDb Instance { get; } = new AstCrtlDb();

        /// <summary>The report text of an id; empty for an unknown id.</summary>
        public string readUPS_PRP(int id) => m_aUpsPrompts.TryGetValue(id, out string s) ? s : "";

        /// <summary>The interface text of an id; empty for an unknown id.</summary>
        public string readGUI_PRP(int id) => m_aGuiPrompts.TryGetValue(id, out string s) ? s : "";
    }
}
