/*
 * Tests the capacity bookkeeping of ConnectionCapacityCalculator, the bolt-pattern and hole
 * geometry, the defaults provider, material lookup, prompt strings and unit formatting, using
 * small hand-worked numbers. ConnectionCapacityCalculator keeps, for each kind of check, the
 * highest ratio with its chapter and section, plus an error count and the range of all ratios.
 * ASDefaultsProvider.Instance and AstorSettings.Instance are shared across tests, so any test that
 * replaces the provider restores it afterwards.
 */
using System;
using System.Linq;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using ASRepository;
using Xunit;
using MaterialRecord = ASDataObjects.AstorBase.Material;

namespace JointDesignUtils.Tests
{
    public class CapacityBoltsDataTests
    {
        // A defaults source that answers the hole tolerance itself.
        private class FixedToleranceProvider : ASDefaultsProvider
        {
            public override double GetDefaultDouble(int defaultClass, string defaultName)
            {
                // Only class 401 with the name HoleTolerance is answered with 3.0. Every other
                // lookup goes to the base provider.
                return defaultClass == 401 && defaultName == "HoleTolerance" ? 3.0 : base.GetDefaultDouble(defaultClass, defaultName);
            }
        }

        [Fact]
        public void SetCapacityKeepsTheGoverningRatioOfEachKind()
        {
            var c = new ConnectionCapacityCalculator();
            c.setCapacity("Inequality_Force", 60, 100, "Bolts", "Shear");
            c.setCapacity("Inequality_Force", 90, 120, "Welds", "Fillet");
            c.setCapacity("Inequality_AxialForce", 150, 100, "Anchors", "Tension");
            c.setCapacity("Inequality_Moment", 30, 60, "Plate", "Bending");
            c.setCapacity("Text", 500, 1, "Notes", "Other");

            Assert.Equal(0.75, c.VRatio, 9);
            Assert.Equal(120, c.MaxV, 9);
            Assert.Equal(("Welds", "Fillet"), (c.ChapterNameForMaxV, c.SectionNameForMaxV));
            Assert.Equal(1.5, c.PRatio, 9);
            Assert.Equal(100, c.MaxN, 9);
            Assert.Equal(("Anchors", "Tension"), (c.ChapterNameForMaxN, c.SectionNameForMaxN));
            Assert.Equal(0.5, c.MRatio, 9);
            Assert.Equal(60, c.MaxM, 9);
            Assert.Equal(("Plate", "Bending"), (c.ChapterNameForMaxM, c.SectionNameForMaxM));
            // Only the axial check exceeds 1. The Text ratio of 500 is not counted, which also
            // keeps RatioMax at 1.5.
            Assert.Equal(1, c.NumberOfErrors);
            Assert.Equal(1.5, c.RatioMax, 9);
            Assert.Equal(0.5, c.RatioMin, 9);
        }

        [Fact]
        public void SetCapacityCountsExceededChecksAndRangesAbsoluteRatios()
        {
            // An equal demand passes; a zero capacity fails but leaves the range alone.
            var c = new ConnectionCapacityCalculator();
            // A ratio of exactly 1 is not an error. The check 5 over 0 has no finite ratio: it
            // counts as an error but leaves RatioMax and RatioMin at the 1.0 already set.
            c.setCapacity("Inequality_Force", 100, 100, "A", "a");
            c.setCapacity("Inequality_Moment", 5, 0, "Z", "z");
            Assert.Equal((1, 1.0, 1.0), (c.NumberOfErrors, c.RatioMax, c.RatioMin));

            // The range takes |ratio|; the per-kind maximum does not.
            c.resetValues();
            // The ratio -200/100 = -2 widens the range to |-2| = 2. For VRatio, which restarts at
            // 0 after resetValues, -2 is not higher, so the later 0.3 becomes the shear maximum.
            c.setCapacity("Inequality_Force", -200, 100, "N", "n");
            c.setCapacity("Inequality_Force", 30, 100, "P", "p");
            Assert.Equal(2, c.RatioMax, 9);
            Assert.Equal(0.3, c.RatioMin, 9);
            Assert.Equal(0.3, c.VRatio, 9);

            // A ratio equal within 1e-6 keeps the earlier chapter and value.
            c.setCapacity("Inequality_Force", 60.0000001, 200, "Later", "l");
            Assert.Equal(("P", "p"), (c.ChapterNameForMaxV, c.SectionNameForMaxV));
            Assert.Equal(100, c.MaxV, 9);
        }

        [Fact]
        public void SetNecessaryValuesFromMergesTheMoreExtremeValuesAndResetValuesClearsThem()
        {
            // In a, the ratios are V 0.8, N 1.1 (an error) and M 0.2. In b, they are V 40/50 =
            // 0.8, N 0.1 and M 300/200 = 1.5 (an error).
            var a = new ConnectionCapacityCalculator();
            a.setCapacity("Inequality_Force", 80, 100, "A1", "a1");
            a.setCapacity("Inequality_AxialForce", 110, 100, "A2", "a2");
            a.setCapacity("Inequality_Moment", 20, 100, "A3", "a3");
            var b = new ConnectionCapacityCalculator();
            b.setCapacity("Inequality_Force", 40, 50, "B1", "b1");
            b.setCapacity("Inequality_AxialForce", 10, 100, "B2", "b2");
            b.setCapacity("Inequality_Moment", 300, 200, "B3", "b3");

            // The merge adds the error counts (1 + 1 = 2) and keeps each kind's higher ratio. V
            // ties at 0.8 and keeps a's A1 with capacity 100, N keeps A2 at 1.1, and M takes B3 at
            // 1.5. The range spans both objects, from 0.1 to 1.5.
            a.setNecessaryValuesFrom(b);

            Assert.Equal(2, a.NumberOfErrors);
            Assert.Equal(("A1", "a1", 100.0), (a.ChapterNameForMaxV, a.SectionNameForMaxV, a.MaxV));
            Assert.Equal(("A2", "a2", 100.0), (a.ChapterNameForMaxN, a.SectionNameForMaxN, a.MaxN));
            Assert.Equal(("B3", "b3", 200.0), (a.ChapterNameForMaxM, a.SectionNameForMaxM, a.MaxM));
            Assert.Equal(1.5, a.MRatio, 9);
            Assert.Equal(1.5, a.RatioMax, 9);
            Assert.Equal(0.1, a.RatioMin, 9);

            a.resetValues();
            Assert.Equal((0, 0.0, 0.0, 0.0, 0.0, ""), (a.NumberOfErrors, a.VRatio, a.PRatio, a.MRatio, a.MaxM, a.ChapterNameForMaxM));
            // After a reset, RatioMin restarts at double.MaxValue, so the first ratio recorded
            // becomes the minimum.
            Assert.Equal((0.0, double.MaxValue), (a.RatioMax, a.RatioMin));
        }

        [Fact]
        public void SetParametersConnectionCapacityStoresTheErrorsAndPercentRatiosOnTheJoint()
        {
            var report = new JointDesignReportBase(Fixtures.Units(), true);
            var joint = new StressModuleJoint("J", Fixtures.Point(0, 0), Fixtures.NewFolder());
            var module = new NodeStressAppModule("EC3_BasePlate", joint);
            // The ratios are 1.2 and 0.5, giving one error and the percentages 120 and 50 on the
            // joint.
            report.ConnectionCapacity.setCapacity("Inequality_Force", 120, 100, "Bolts", "Shear");
            report.ConnectionCapacity.setCapacity("Inequality_Moment", 40, 80, "Plate", "Bending");

            UtilsBase.SetParametersConnectionCapacity(joint, module, report);

            Assert.Equal(1, (int)joint.GetJointNSAModuleSpecificData(module, "ConnectionCapacityErrorsNumber"));
            Assert.Equal(120, (double)joint.GetJointNSAModuleSpecificData(module, "ConnectionCapacityMaxRatio"), 9);
            Assert.Equal(50, (double)joint.GetJointNSAModuleSpecificData(module, "ConnectionCapacityMinRatio"), 9);
        }

        [Fact]
        public void RectangularBoltPatternGivesEdgesSpacingsLengthsAndItsHoleForEachSystem()
        {
            // The rows array is top edge 40, spacings 70 and 80, bottom edge 45. VertLength sums
            // the spacings (150) and TotalVerticalLength adds the edges as well (235). The columns
            // give 30 + 100 + 35 = 165. MinSpacing and MaxSpacing range over all spacings, 70 to
            // 100.
            var p = new RectangularBoltPattern(DesignSystem.Metric, 3, 2, 20, 2);
            p.IntermedDistRows = new double[] { 40, 70, 80, 45 };
            p.IntermedDistCols = new double[] { 30, 100, 35 };

            Assert.Equal((40.0, 45.0, 30.0, 35.0), (p.evT, p.evB, p.ehL, p.ehR));
            Assert.Equal((70.0, 100.0), (p.sv, p.sh));
            Assert.Equal((150.0, 100.0), (p.VertLength, p.HorizLength));
            Assert.Equal((235.0, 165.0), (p.TotalVerticalLength, p.TotalHorizontalLength));
            Assert.Equal((70.0, 100.0), (p.MinSpacing, p.MaxSpacing));
            Assert.Equal(new double[] { 20, 20 }, p.Hole.VertLength);
            // For a metric M20 both tolerances are 2, and the oversized hole is 24.
            Assert.Equal((2.0, 2.0, 24.0), (p.Hole.SafetyTolerance, p.Hole.HoleTolerance, p.Hole.OversizedHoleDiameter));

            // With a single column the array holds only the two edges, so there is no spacing: sh
            // and HorizLength are 0 and the total is 30 + 35 = 65.
            var single = new RectangularBoltPattern(DesignSystem.Metric, 2, 1, 20, 1);
            single.IntermedDistCols = new double[] { 30, 35 };
            Assert.Equal((0.0, 0.0, 65.0), (single.sh, single.HorizLength, single.TotalHorizontalLength));

            // Imperial: a 1/16 inch tolerance.
            var imperial = new BoltHole(DesignSystem.Imperial, 24, 1);
            // 1/16 inch is 25.4 / 16 = 1.5875 mm. The oversized hole for diameter 24 is 30.
            Assert.Equal((1.5875, 30.0), (imperial.SafetyTolerance, imperial.OversizedHoleDiameter));
        }

        [Fact]
        public void IgnoredMiddleSpacingsAreLeftOutOfMinAndMaxSpacing()
        {
            // With only the first flag set, the one column spacing (100) drops out and the range
            // covers the row spacings 70 and 80.
            var cols = new RectangularBoltPattern(DesignSystem.Metric, 3, 2, 20, 1, true, false);
            cols.IntermedDistRows = new double[] { 40, 70, 80, 40 };
            cols.IntermedDistCols = new double[] { 30, 100, 30 };
            Assert.Equal((70.0, 80.0), (cols.MinSpacing, cols.MaxSpacing));

            var both = new RectangularBoltPattern(DesignSystem.Metric, 3, 2, 20, 1, true, true);
            both.IntermedDistRows = cols.IntermedDistRows;
            both.IntermedDistCols = cols.IntermedDistCols;
            // With both flags set no spacing is left, and both values read 0.
            Assert.Equal((0.0, 0.0), (both.MinSpacing, both.MaxSpacing));
        }

        [Fact]
        public void ASDefaultsProviderPassesLookupsToTheSettings()
        {
            // The keys carry a test-specific prefix because AstorSettings.Instance is shared with
            // every other test.
            AstorSettings.Instance.SetDefault("CapacityTestGrade", "10.9");
            AstorSettings.Instance.SetDefault("CapacityTestLength", 12.5);
            AstorSettings.Instance.SetDefault("CapacityTestCount", 6);
            AstorSettings.Instance.SetDefault(402, "CapacityTestGap", 3.5);
            AstorSettings.Instance.SetDefault(402, "CapacityTestRows", 3);
            var p = ASDefaultsProvider.Instance;

            Assert.Equal(("10.9", 12.5, 6), (p.GetDefaultString("CapacityTestGrade"), p.GetDefaultDouble("CapacityTestLength"), p.GetDefaultInt("CapacityTestCount")));
            // The double stored for CapacityTestGap reads back as the string "3.5" as well as the
            // double 3.5.
            Assert.Equal(("3.5", 3.5, 3), (p.GetDefaultString(402, "CapacityTestGap"), p.GetDefaultDouble(402, "CapacityTestGap"), p.GetDefaultInt(402, "CapacityTestRows")));
            p.GetAnchorDefaults(2, out string sType, out string sAssembly, out string sGrade, out double dDiameter, out double dLength);
            Assert.Equal(("Anchor bolt", "Nut and washer", "8.8", 24.0, 400.0), (sType, sAssembly, sGrade, dDiameter, dLength));

            // For C25/30 the bearing strength is 25 / 1.5 ≈ 16.67. The modulus is 22000 * 3.3^0.3,
            // where 3.3 is (25 + 8) / 10.
            Assert.Equal(25 / 1.5, p.getDesignBearingStrength("C25/30", out double dEc), 9);
            Assert.Equal(22000 * Math.Pow(3.3, 0.3), dEc, 6);
        }

        [Fact]
        public void ASubclassOnceBuiltIsTheProviderNewHolesRead()
        {
            try
            {
                // Building the subclass alone makes it the shared instance. A BoltHole built
                // afterwards then reads the tolerance 3.0 from it instead of 2.0.
                var provider = new FixedToleranceProvider();
                Assert.Same(provider, ASDefaultsProvider.Instance);
                Assert.Equal(3.0, new BoltHole(DesignSystem.Metric, 20, 1).HoleTolerance, 9);
            }
            finally
            {
                // Building a plain provider restores the shared instance even if an assertion
                // failed, so later tests, and the check below, see 2.0 again.
                new ASDefaultsProvider();
            }
            Assert.Equal(2.0, new BoltHole(DesignSystem.Metric, 20, 1).HoleTolerance, 9);
        }

        [Fact]
        public void MaterialReadsAGradeScaledAndDefaultsAnUnknownOne()
        {
            var steel = new Material("S355");
            // For S355 the yield strength is 355, the ultimate strength 510 and the modulus
            // 210000.
            Assert.Equal(("S355", 355.0, 510.0, 210000.0), (steel.MaterialRunName, steel.Fy, steel.Fu, steel.E));
            // No strengths stored for concrete: they read as zero.
            var concrete = new Material("C25/30");
            Assert.Equal((0.0, 31000.0), (concrete.Fy, concrete.E));
            var unknown = new Material("X999");
            // An unknown grade keeps its name but reads zero for every value.
            Assert.Equal(("X999", 0.0, 0.0, 0.0), (unknown.MaterialRunName, unknown.Fy, unknown.Fu, unknown.E));
        }

        [Fact]
        public void MaterialNameListIsSortedByRunNameWithTheProjectEntryWinning()
        {
            // PX exists both in the project and the user database. The project's run name, Zinc
            // plate, is the one listed.
            RepositoryFactory.Add(eDatabase.ePROJECT, new MaterialRecord { Key = "PX", RunName = "Zinc plate", Group = 90 });
            RepositoryFactory.Add(eDatabase.eUSER, new MaterialRecord { Key = "UA", RunName = "Alloy", Group = 90 });
            RepositoryFactory.Add(eDatabase.eUSER, new MaterialRecord { Key = "PX", RunName = "User plate", Group = 90 });

            // Entries are ordered by run name, so Alloy comes before Zinc plate whatever their
            // keys.
            Assert.Equal(new[] { "UA=Alloy", "PX=Zinc plate" }, Material.getMatrialNameList(90).Select(x => x.Key + "=" + x.Value));

            // Group 99 gives a fixed list of nine grades from C12/15 to C50/60, each with its
            // value equal to its key.
            var fixedList = Material.getMatrialNameList(99);
            Assert.Equal(9, fixedList.Count);
            Assert.Equal(("C12/15", "C50/60"), (fixedList.Keys.First(), fixedList.Keys.Last()));
            Assert.All(fixedList, x => Assert.Equal(x.Key, x.Value));
        }

        [Fact]
        public void LoadStringReadsTheEC3OrTheOtherTable()
        {
            // The flag picks the EC3 text table or the other one. A key found in neither gives
            // null.
            Assert.Equal("Flange weld throat a_f", PromptsBase.LoadString("WeldFlange", true));
            Assert.Equal("Flange weld thickness", PromptsBase.LoadString("WeldFlange", false));
            Assert.Null(PromptsBase.LoadString("NoSuchKey", true));
            Assert.Null(PromptsBase.LoadString("NoSuchKey", false));
        }

        [Fact]
        public void UnitFormatsWriteTheShownUnit()
        {
            var s = new UnitFormattableString(Fixtures.Units());
            // Forces are given in N, distances in mm and moments of inertia in mm4: 12500 N is
            // 12.50 kN, and 2.5e6 mm4 is 250 cm4.
            Assert.Equal("12.50 kN", s.Format("{0:Force}", 12500.0));
            Assert.Equal("150.00 mm", s.Format("{0:Distance}", 150.0));
            Assert.Equal("250.00 cm4", s.Format("{0:MomentInertia}", 2.5e6));
            // Code 12 holds kN*m in the units table.
            Assert.Equal("5.00 kN*m/rad", s.Format("{0:RotationalStiffness}", 5e6));
        }

        [Fact]
        public void NumberFormatsTrimDigitsAndNradTakesTheAnglePrecision()
        {
            var units = Fixtures.Units();
            units.ASUnitsManager.setUnit(1, Math.PI / 180, "deg", 1000);
            var s = new UnitFormattableString(units);
            // N3 rounds to three digits, 1234.5678 to 1234.568. N2 drops trailing zeros, so 0.5
            // stays "0.5".
            Assert.Equal("1234.568", s.Format("{0:N3}", 1234.5678));
            Assert.Equal("0.5", s.Format("{0:N2}", 0.5));
            // Precision 1000 gives three digits.
            Assert.Equal(0.785398.ToString("N3"), s.Format("{0:Nrad}", 0.785398));
            Assert.Equal("7", s.Format("{0}", 7));
        }
    }
}
