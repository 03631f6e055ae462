/*
 * Builds an IPE column and an RHS rafter and prints each one's section properties and EC3
 * resistances. It then lays out a bolt pattern and sets up a base-plate joint with its module,
 * input objects and parameters. It fills a report with the joint's description, elements, loads,
 * welds and two capacity checks, and writes all five report files. Each check must be recorded in
 * report.ConnectionCapacity before SetParametersConnectionCapacity copies the totals onto the
 * joint, because the last lines read them back from the joint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.UnitsNet;
using JointDesignUtils;

namespace Example
{
    /// <summary>
    /// Uses the library the way a joint-design module does, on the stand-ins of stubs/.
    /// </summary>
    public static class Program
    {
        static IPoint3d Point(double dfX, double dfY, double dfZ)
        {
            // The point is built empty and only gets its coordinates through Create, so Create
            // must be called before the point is used.
            IPoint3d pt = new DSCGEOMCOMLib.Point3d();
            pt.Create(dfX, dfY, dfZ);
            return pt;
        }

        /// <summary>
        /// Every beam runs from the origin to (6000, 0, 0) in S355. Only the profile and the class
        /// types it reports differ: the rafter is built without kASBeam.
        /// </summary>
        static IBeam MakeBeam(string sName, string sFamily, string sProfile, params eClassType[] kinds)
        {
            var profType = new DSCPROFILESACCESSCOMLib.ProfType();
            profType.createProfType(sFamily, sProfile);
            return new Beam(sName, profType, "S355", Point(0, 0, 0), Point(6000, 0, 0), kinds);
        }

        static void PrintBeam(IBeam beam, UnitFormattableString gs)
        {
            // All properties and resistances are taken at the middle of the physical axis, which
            // for these beams is (3000, 0, 0).
            IPoint3d ptMid = beam.PhysicalCSMid.Origin;
            ProfileData data = new ProfileData(beam, ptMid);
            Console.WriteLine(beam.getProfType().getRunname());
            Console.WriteLine(gs.Format("  H {0:Distance}, W {1:Distance}, tw {2:Distance}, tf {3:Distance}", data.H, data.W, data.tw, data.tf));
            Console.WriteLine(gs.Format("  A {0:Area}, I {1:MomentInertia}, Wpl {2:SectionModulus}, Av {3:Area}",
                data.SectionalArea, data.MomentOfInertia, data.SectionPlasticModulus, data.ShearArea));
            // The extra arguments 20 and 0 give the moduli of the section after the 20 mm top cut
            // named in the text.
            Console.WriteLine(gs.Format("  with a 20 mm top cut: Wpl {0:SectionModulus}, Wel {1:SectionModulus}",
                PlasticModulus.GetPlasticModulus(beam, 20, 0, ptMid), ElasticModulus.GetElasticModulus(beam, 20, 0, ptMid)));
            var ec3 = eDesignEffortsStandard.eDesignEffortsStandard_EC3;
            // The bending resistances are multiplied by 1e3 before they are formatted as Moment,
            // the same scaling Main applies to dfMR. The torsion, shear and axial values are
            // passed on unchanged.
            Console.WriteLine(gs.Format("  EC3: Mpl {0:Moment}, Mel {1:Moment}, Tpl {2:Moment}, Tel {3:Moment}, V {4:Force}, N {5:Force}",
                beam.GetMPlastic(ec3, ptMid) * 1e3, beam.GetMElastic(ec3, ptMid) * 1e3, beam.GetTRPlastic(ec3, ptMid),
                beam.GetTRElastic(ec3, ptMid), beam.GetVR(ec3, ptMid), beam.GetPYielding(ec3, ptMid)));
        }

        public static void Main()
        {
            // The report is built for EC3 (true). GenericString formats values with this units
            // manager, so every table and line below uses the same units.
            var unitsManager = new UnitsManager(new UnitsSettings());
            var report = new JointDesignReportBase(unitsManager, true);
            UnitFormattableString gs = report.GenericString;

            IBeam column = MakeBeam("Column", "IPE", "IPE 300", eClassType.BEAM_CLASS, eClassType.kASBeam, eClassType.kIBeamItf);
            IBeam rafter = MakeBeam("Rafter", "RHS", "RHS 200x100x8", eClassType.BEAM_CLASS, eClassType.kIBeamItf);
            PrintBeam(column, gs);
            PrintBeam(rafter, gs);

            // Three rows by two columns of M20 bolts. Each spacing array is edge, inner spacings,
            // edge. Here sv is 70 and sh is 80, the lengths are 40 + 70 + 70 + 40 = 220 and 35 +
            // 80 + 35 = 150, and the spacing range is 70 to 80.
            var bolts = new RectangularBoltPattern(DesignSystem.Metric, 3, 2, 20, 2);
            bolts.IntermedDistRows = new double[] { 40, 70, 70, 40 };
            bolts.IntermedDistCols = new double[] { 35, 80, 35 };
            Console.WriteLine(gs.Format("Bolts 3 x 2 M20: sv {0:Distance}, sh {1:Distance}, lengths {2:Distance} x {3:Distance}, spacing {4:Distance} to {5:Distance}",
                bolts.sv, bolts.sh, bolts.TotalVerticalLength, bolts.TotalHorizontalLength, bolts.MinSpacing, bolts.MaxSpacing));
            Console.WriteLine(gs.Format("  hole tolerance {0:Distance}, oversized hole {1:Distance}", bolts.Hole.HoleTolerance, bolts.Hole.OversizedHoleDiameter));

            // CreateDirectory does nothing if the folder already exists, so repeated runs reuse
            // the same folder.
            string sFolder = Path.Combine(Path.GetTempPath(), "JointDesignUtils-example");
            Directory.CreateDirectory(sFolder);
            // The joint stands at (3000, 0, 0) and writes its outputs under sFolder. The module is
            // attached to the joint before any input is added.
            var joint = new StressModuleJoint("BasePlate", Point(3000, 0, 0), sFolder);
            var module = new NodeStressAppModule("EC3_BasePlate", joint);
            joint.AddInputObject(column, "1A01");
            joint.AddInputObject(rafter, "1A02");
            joint.AddInputObject(new Plate("Base plate", 400, 300, "S235"), "1A03");
            joint.SetParameter("BasePlateThickness", 20.0);
            joint.SetParameter("AnchorCount", 4);

            report.Name = "Base plate joint";
            report.SubTitle = "EC3";
            report.AddDescription("Joint description");
            UtilsBase.addJointDescription(report, module, gs);
            UtilsBase.addConnectedElements(report, joint, gs, new List<string> { "Column", "Rafter", "Plate" });
            // The arrays are parallel and indexed by load case. For LC1 the moment is 45e6
            // (printed as 45.00 kN*m), the normal force 120e3 (120.00 kN) and the shear 80e3
            // (80.00 kN).
            UtilsBase.addLoadingCases(report, gs, new[] { 45e6 }, new[] { 120e3 }, new[] { 80e3 }, new[] { "LC1" });
            // Names and thicknesses are paired by index: WeldFlange 8 mm, WeldWeb 5 mm.
            UtilsBase.addWeldsThickness(report, gs, new List<string> { "WeldFlange", "WeldWeb" }, new List<double> { 8, 5 });

            IPoint3d ptJoint = column.PhysicalCSMid.Origin;
            // Load case, chapter and section are added in this order, so each paragraph that
            // follows goes under the section just opened.
            report.AddLoadCase("LC1");
            report.AddChapter("Column");
            report.AddSection("Shear");
            double dfVR = column.GetVR(eDesignEffortsStandard.eDesignEffortsStandard_EC3, ptJoint);
            report.AddParagraph(gs.Format("V = {0:Force} <= VR = {1:Force}", 80e3, dfVR));
            // A check of kind Inequality_Force counts toward the shear ratio. Its ratio is the
            // demand 80e3 over dfVR, and any ratio above 1 counts as an error.
            report.ConnectionCapacity.setCapacity("Inequality_Force", 80e3, dfVR, "Column", "Shear");
            report.AddSection("Bending");
            double dfMR = column.GetMPlastic(eDesignEffortsStandard.eDesignEffortsStandard_EC3, ptJoint) * 1e3;
            report.AddParagraph(gs.Format("M = {0:Moment} <= MR = {1:Moment}", 45e6, dfMR), AstDocReport.ParagraphStatus.PS_HIGHLIGHT);
            report.ConnectionCapacity.setCapacity("Inequality_Moment", 45e6, dfMR, "Column", "Bending");
            UtilsBase.addConclusion(report, eJointStatus.JointStatus_WARNING);
            // Copies the error count and the minimum and maximum ratios onto the joint as
            // percentages. For example, a ratio of 1.2 is stored as 120.
            UtilsBase.SetParametersConnectionCapacity(joint, module, report);

            // All five reports share this base name and differ only by the suffix appended to it.
            string sOutput = joint.GetModuleOutputFileName(module);
            report.GenerateDetailedReport(sOutput + ".html");
            report.GenerateDetailedRTFReport(sOutput + ".rtf");
            report.GenerateShortReport(sOutput + "_short.txt");
            report.GenerateConclusionReport(sOutput + "_conclusion.txt");
            report.GenerateWarningReport(sOutput + "_warning.txt", "No warnings.");
            foreach (string sExtension in new[] { ".html", ".rtf", "_short.txt", "_conclusion.txt", "_warning.txt" })
            {
                Console.WriteLine("Report: " + sOutput + sExtension);
            }

            ConnectionCapacityCalculator capacity = report.ConnectionCapacity;
            Console.WriteLine("Capacity: {0} failed, ratios {1:0.000} to {2:0.000}; shear {3:0.000} ({4}, {5}), moment {6:0.000} ({7}, {8})",
                capacity.NumberOfErrors, capacity.RatioMin, capacity.RatioMax, capacity.VRatio, capacity.ChapterNameForMaxV,
                capacity.SectionNameForMaxV, capacity.MRatio, capacity.ChapterNameForMaxM, capacity.SectionNameForMaxM);
            // The ratios read here are the percentages stored by SetParametersConnectionCapacity,
            // not the plain ratios printed just above.
            Console.WriteLine("Joint data: errors {0}, max ratio {1:0.0} %, min ratio {2:0.0} %",
                joint.GetJointNSAModuleSpecificData(module, "ConnectionCapacityErrorsNumber"),
                joint.GetJointNSAModuleSpecificData(module, "ConnectionCapacityMaxRatio"),
                joint.GetJointNSAModuleSpecificData(module, "ConnectionCapacityMinRatio"));
        }
    }
}
