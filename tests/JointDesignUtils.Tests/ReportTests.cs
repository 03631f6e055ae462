/*
 * Tests how JointDesignReportBase and the UtilsBase helpers fill a report, by generating the files
 * and checking the exact HTML, RTF or text written. The helpers build fresh reports and joints,
 * each joint with its own output folder, and Cells and Row rebuild table markup exactly as the
 * HTML generator writes it. Further tests cover the input-force check, which rewrites the report,
 * the joint-description key built from the module's standard, and detail pictures scaled and saved
 * from EMF files. A last group pins MathEvaluator's precedence, associativity and error cases.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AstDocReport;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Xunit;

#pragma warning disable CA1416 // the picture writer is marked windows-only; libgdiplus runs it here

namespace JointDesignUtils.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// The prompt is read once and compared with the text checkInputForces writes when there
        /// are no load cases.
        /// </summary>
        static readonly string NoForcesPrompt = AstCrtlDb.Instance.readUPS_PRP(97109);

        static JointDesignReportBase NewReport(bool bEC3 = true)
        {
            // Every report starts with the description "Joint description". The check-input tests
            // rely on it being the first description.
            var report = new JointDesignReportBase(Fixtures.Units(), bEC3);
            report.AddDescription("Joint description");
            return report;
        }

        static StressModuleJoint NewJoint(string sJointName, out INodeStressAppModule module, string sModuleName = "EC3_BasePlate")
        {
            // Each joint gets a new folder, so the files a test finds were written by that test.
            var joint = new StressModuleJoint(sJointName, Fixtures.Point(3000, 0), Fixtures.NewFolder());
            module = new NodeStressAppModule(sModuleName, joint);
            return joint;
        }

        static string Html(JointDesignReportBase report)
        {
            // The detailed report is written to a new folder and read back, so each call sees only
            // that report's HTML.
            string sPath = Path.Combine(Fixtures.NewFolder(), "report.html");
            report.GenerateDetailedReport(sPath);
            return File.ReadAllText(sPath);
        }

        // Table cells and rows as the HTML report writes them.
        static string Cells(string sAlign, params string[] aCells)
        {
            // The style attribute must match the generator's markup exactly, since tests search
            // for the cells as literal text.
            return string.Concat(aCells.Select(s => "<td style=\"text-align: " + sAlign + "\">" + s + "</td>"));
        }

        static string Row(string sAlign, params string[] aCells)
        {
            return "<tr>" + Cells(sAlign, aCells) + "</tr>";
        }

        [Fact]
        public void ReportBuiltThroughBaseIsWrittenByAllFiveGenerators()
        {
            var report = NewReport();
            report.Name = "Base plate joint";
            report.SubTitle = "Design to EC3";
            report.AddSection("Geometry");
            report.AddParagraph("Plate 400 x 300");
            report.AddParagraphBold("Anchors M20");
            report.AddPicture("joint_Front_1.jpg");
            UtilsBase.addLoadingCases(report, report.GenericString, new[] { 45e6 }, new[] { 120e3 }, new[] { 80e3 }, new[] { "LC1" });
            report.AddLoadCase("LC1");
            report.AddChapter("Column");
            report.AddParagraph("Bending ratio 0.85", ParagraphStatus.PS_HIGHLIGHT);
            report.AddChapter("Conclusion");
            report.AddParagraph("Check the anchor length");
            // AddLoadCase opens no chapter of its own: only Column and Conclusion are counted.
            Assert.Equal(2, report.Chapter.Length);

            string sOut = Path.Combine(Fixtures.NewFolder(), "BasePlate");
            report.GenerateDetailedReport(sOut + ".html");
            report.GenerateDetailedRTFReport(sOut + ".rtf");
            report.GenerateShortReport(sOut + "_short.txt");
            report.GenerateConclusionReport(sOut + "_conclusion.txt");
            report.GenerateWarningReport(sOut + "_warning.txt", "No warnings.");

            string sHtml = File.ReadAllText(sOut + ".html");
            foreach (string s in new[] { "<h1>Base plate joint</h1>", "Design to EC3", "<h2>Joint description</h2>", "<p>Plate 400 x 300</p>", "<b>Anchors M20</b>",
                                         "<img src=\"joint_Front_1.jpg\"",
                                         "<tr>" + Cells("left", "LC1") + Cells("center", "45.00 kN*m", "120.00 kN", "80.00 kN") + "</tr>",
                                         "<span class=\"highlight\">Bending ratio 0.85</span>" })
                Assert.Contains(s, sHtml);
            string sRtf = File.ReadAllText(sOut + ".rtf");
            foreach (string s in new[] { "Anchors M20", "45.00 kN*m", "Bending ratio 0.85" })
                Assert.Contains(s, sRtf);
            Assert.Contains("Bending ratio 0.85", File.ReadAllText(sOut + "_short.txt"));
            Assert.Contains("Check the anchor length", File.ReadAllText(sOut + "_conclusion.txt"));
            // The warning report holds only the given text, with nothing added.
            Assert.Equal("No warnings.", File.ReadAllText(sOut + "_warning.txt"));
        }

        [Fact]
        public void LoadingCasesTableKeepsEmptyRowsWhenForcesDoNotMatchCases()
        {
            // Not EC3: the normal-force column is headed 'Overlapping'. Only the moments are short.
            var report = NewReport(bEC3: false);
            UtilsBase.addLoadingCases(report, report.GenericString, new[] { 45e6 }, new[] { 120e3, 90e3 }, new[] { 80e3, 60e3 }, new[] { "LC1", "LC2" });

            string sHtml = Html(report);
            // In a non-EC3 report the third column is headed Overlapping instead of a normal-force
            // heading.
            Assert.Contains(Row("center", "Load Case", "Bending", "Overlapping", "Shear"), sHtml);
            // With two cases but only one moment, the table must hold exactly two rows of four
            // empty cells.
            Assert.Equal(2, Regex.Matches(sHtml, Regex.Escape(Row("center", "", "", "", ""))).Count);
        }

        [Fact]
        public void ConnectedElementsListsPlateAndBeamWithSteelParameters()
        {
            // A material whose run name differs from its key.
            ASRepository.RepositoryFactory.Add(ASRepository.eDatabase.eUSER,
                new ASDataObjects.AstorBase.Material { Key = "PL235", RunName = "S235JR+AR" });
            StressModuleJoint joint = NewJoint("BasePlate", out _);
            joint.AddInputObject(new Plate("Base plate", 400, 300, "PL235"), "1A03");
            joint.AddInputObject(Fixtures.MakeBeam("IPE", "IPE 300", "S355", eClassType.BEAM_CLASS), "1A01");
            var report = NewReport();

            UtilsBase.addConnectedElements(report, joint, report.GenericString, new List<string> { "Plate", "Column" });

            string sHtml = Html(report);
            // The plate row leaves the thickness and radius cells empty and shows the material's
            // run name, S235JR+AR, not its key PL235.
            Assert.Contains(Row("center", "Plate", "Base plate", "400.00 mm", "300.00 mm", "", "", "", "S235JR+AR", "1A03"), sHtml);
            // The IPE 300 row lists H 300, W 150, tw 7.1, tf 10.7 and r 15, each in mm, followed
            // by the grade and the handle.
            Assert.Contains(Row("center", "Column", "IPE 300", "300.00 mm", "150.00 mm", "7.10 mm", "10.70 mm", "15.00 mm", "S355", "1A01"), sHtml);
            Assert.Contains(Row("center", "Parameter", "Column"), sHtml);
            Assert.Contains(Row("left", "Area (A)", "53.81 cm2"), sHtml);
            // No highlighted warning appears, since the IPE's table values are all non-zero.
            Assert.DoesNotContain("class=\"highlight\"", sHtml);
        }

        [Fact]
        public void ConnectedElementsWarnsWhenAnyBeamHasAZeroTableValue()
        {
            // T 100 has no Avz, Wypl or Wzpl; the complete IPE after it must not clear the warning.
            StressModuleJoint joint = NewJoint("Bracket", out _);
            joint.AddInputObject(Fixtures.MakeBeam("T", "T 100"), "1A04");
            joint.AddInputObject(Fixtures.MakeBeam("IPE", "IPE 300"), "1A01");
            var report = NewReport();

            UtilsBase.addConnectedElements(report, joint, report.GenericString, new List<string> { "Bracket", "Column" });

            // The warning from the T section must survive the complete IPE processed after it.
            Assert.Contains("<span class=\"highlight\">" + AstCrtlDb.Instance.readUPS_PRP(13115) + "</span>", Html(report));
        }

        [Theory]
        [InlineData(true, "Flange weld throat a_f")]
        [InlineData(false, "Flange weld thickness")]
        public void WeldsThicknessNamesComeFromPromptsAndUnknownNamesAreKept(bool bEC3, string sFlangeText)
        {
            var report = NewReport(bEC3);
            // No value for the name: no table at all.
            UtilsBase.addWeldsThickness(report, report.GenericString, new List<string> { "WeldWeb" }, new List<double>());
            UtilsBase.addWeldsThickness(report, report.GenericString, new List<string> { "WeldFlange", "WeldUnknown" }, new List<double> { 8, 5 });

            string sHtml = Html(report);
            Assert.Single(Regex.Matches(sHtml, "<caption>Joint weld thickness</caption>"));
            Assert.Contains("<tr>" + Cells("left", sFlangeText) + Cells("center", "8.00 mm") + "</tr>", sHtml);
            // A name with no prompt text is written as it is.
            Assert.Contains("<tr>" + Cells("left", "WeldUnknown") + Cells("center", "5.00 mm") + "</tr>", sHtml);
        }

        [Theory]
        [InlineData(eJointStatus.JointStatus_WARNING, "Warnings")]
        [InlineData(eJointStatus.JointStatus_ERROR, "Error: Please review the input data.")]
        [InlineData(eJointStatus.JointStatus_OK, "Error: Please review the input data.")]
        public void ConclusionSectionFollowsJointStatus(eJointStatus status, string sSection)
        {
            var report = NewReport();
            report.AddLoadCase("LC1");
            report.AddChapter("Column");

            UtilsBase.addConclusion(report, status);

            string sPath = Path.Combine(Fixtures.NewFolder(), "conclusion.txt");
            report.GenerateConclusionReport(sPath);
            // Skip(3) passes over the lines before the Conclusion heading. The line after the
            // heading holds the section chosen by the status.
            Assert.Equal(new[] { "Conclusion", "  " + sSection }, File.ReadAllLines(sPath).Skip(3).Take(2));
        }

        [Theory]
        [InlineData(eClassType.ASTSLAB_CLASS, "Slab")]
        [InlineData(eClassType.ASTWALL_CLASS, "Wall")]
        [InlineData(eClassType.ASTFOOTING_CLASS, "Isolated footing")]
        [InlineData(eClassType.ASTGLBEAM_CLASS, "Concrete beam")]
        [InlineData(eClassType.BEAM_CLASS, "Concrete element")]
        public void ConcreteElementNameFollowsElementKind(eClassType kind, string sExpected)
        {
            // Only the object's kind is asked.
            Assert.Equal(sExpected, UtilsBase.getConcreteElemNameForTable(Fixtures.MakeBeam("RD", "RD 20", "C25/30", kind)));
        }

        [Theory]
        [InlineData(true, eDetailedReportFormat.HTML, ".html", ".rtf")]
        [InlineData(false, eDetailedReportFormat.RTF, ".rtf", ".html")]
        public void CheckInputForcesWithoutLoadCaseRewritesReportAndWritesWarningAndDetailedReport(
            bool bNullCases, eDetailedReportFormat format, string sWritten, string sNotWritten)
        {
            StressModuleJoint joint = NewJoint("BasePlate", out INodeStressAppModule module);
            var report = NewReport();
            report.AddParagraph("Plate 400 x 300");
            report.AddDescription("Loads");

            // A null or empty case list both fail the check. The report is then cut back to its
            // first description and holds only the prompt text.
            Assert.False(UtilsBase.checkInputForces(report, joint, module, format, bNullCases ? null : new string[0]));

            Assert.Equal("Joint description", Assert.Single(report.Description).Name);
            string sOut = joint.GetModuleOutputFileName(module);
            // The prompt also goes to a plain .txt file, and the detailed report is written only
            // in the requested format.
            Assert.Equal(NoForcesPrompt, File.ReadAllText(sOut + ".txt"));
            string sReport = File.ReadAllText(sOut + sWritten);
            Assert.Contains(NoForcesPrompt, sReport);
            Assert.DoesNotContain("Plate 400 x 300", sReport);
            Assert.False(File.Exists(sOut + sNotWritten));
        }

        [Fact]
        public void CheckInputForcesAcceptsAnyCaseListAndWritesNothing()
        {
            StressModuleJoint joint = NewJoint("BasePlate", out INodeStressAppModule module);
            var report = NewReport();
            report.AddDescription("Loads");

            Assert.True(UtilsBase.checkInputForces(report, joint, module, eDetailedReportFormat.HTML, new[] { "LC1" }));

            Assert.Equal(2, report.Description.Length);
            // When the check passes, the report keeps both descriptions and the output folder
            // stays empty.
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(joint.GetModuleOutputFileName(module))));
        }

        [Fact]
        public void JointDescriptionPrintsBoltsEvaluatedAndPlainParametersAndSkipsEmptyDescriptions()
        {
            StressModuleJoint joint = NewJoint("DescribedJoint", out INodeStressAppModule module, "EC3_DescribedJoint");
            joint.SetParameter("BoltDiameter", 20.0);
            joint.SetParameter("BoltGrade", "8.8");
            joint.SetParameter("PlateThickness", 15.0);
            joint.SetParameter("PlateWidth", 100.0);
            // The key is the module's standard, EC3, followed by the joint name in capitals, then
            // _NSAMODULE.
            const string sKey = "EC3DESCRIBEDJOINT_NSAMODULE";
            var rows = AstorJointsCalculation.Instance;
            // Identifiers BoltDiameter, BoltGrade and "As": a bolt; "(As)" asks for its tensile area.
            rows.AddJointParameterDescription(sKey, "Bolts", "BoltDiameter BoltGrade (As)", 1);
            // A row with an empty description is skipped, so it does not appear among the
            // paragraphs checked below.
            rows.AddJointParameterDescription(sKey, "", "PlateWidth", 1);
            // Unit type 0 writes 15.0 as "15", so "15*2" is evaluated.
            rows.AddJointParameterDescription(sKey, "Double plate", "PlateThickness*2", 0);
            // "2x100.00 mm" can't be evaluated and is printed as it is.
            rows.AddJointParameterDescription(sKey, "Two widths", "2xPlateWidth", 1);
            rows.AddJointParameterDescription(sKey, "Plate width", "PlateWidth", 1);
            var report = NewReport();

            UtilsBase.addJointDescription(report, module, report.GenericString);

            string sHtml = Html(report);
            Assert.Contains("<h3>Validation of principal dimensions</h3>", sHtml);
            // Only the rows with a description appear, in the order they were added: M20 in 8.8
            // with As 2.45 cm2, 15*2 = 30, the unevaluated 2x100.00 mm, then 100.00 mm.
            Assert.Equal(new[] { "Bolts 20.00 mm 8.8 (As = 2.45 cm2)", "Double plate 30", "Two widths 2x100.00 mm", "Plate width 100.00 mm" },
                Regex.Matches(sHtml, "<p>(.*)</p>").Select(m => m.Groups[1].Value));
        }

        [Theory]
        [InlineData("NA_Joint", "NaJoint", "NANAJOINT_NSAMODULE")]
        [InlineData("LRFD_Joint", "PlainJoint", "PLAINJOINT_NSAMODULE")]
        public void JointDescriptionKeyFollowsModuleStandard(string sModuleName, string sJointName, string sKey)
        {
            StressModuleJoint joint = NewJoint(sJointName, out INodeStressAppModule module, sModuleName);
            joint.SetParameter("PlateWidth", 100.0);
            AstorJointsCalculation.Instance.AddJointParameterDescription(sKey, "Plate width", "PlateWidth", 1);
            var report = NewReport();

            UtilsBase.addJointDescription(report, module, report.GenericString);

            Assert.Contains("<p>Plate width 100.00 mm</p>", Html(report));
        }

        // A minimal EMF (header and end record) of w x h px at 10 px per mm, as "Images/<name>" and
        // "Images\<name>". System.Drawing can't record one on libgdiplus (it leaves the file empty).
        static void WriteEmf(string sName, int nWidth, int nHeight)
        {
            using (var bw = new BinaryWriter(File.Create(Path.Combine("Images", sName))))
            {
                foreach (int n in new[] { 1, 88, 0, 0, nWidth - 1, nHeight - 1, 0, 0, (nWidth - 1) * 10, (nHeight - 1) * 10,
                                          0x464D4520, 0x10000, 108, 2, 1, 0, 0, 0, 1000, 1000, 100, 100, 14, 20, 0, 16, 20 })
                    bw.Write(n);
            }
            File.Copy(Path.Combine("Images", sName), "Images\\" + sName);
        }

        [Theory]
        [InlineData(eDetailedReportFormat.HTML, ".jpg", "Jpeg")]
        [InlineData(eDetailedReportFormat.RTF, ".bmp", "Bmp")]
        public void JointDetailPicturesAreScaledTogetherSavedInReportFormatAndAdded(eDetailedReportFormat format, string sExtension, string sImageFormat)
        {
            StressModuleJoint joint = NewJoint("BasePlate", out INodeStressAppModule module);
            string sOldDirectory = Directory.GetCurrentDirectory();
            try
            {
                // The library looks for "Images" in the current directory.
                Directory.SetCurrentDirectory(Fixtures.NewFolder());
                Directory.CreateDirectory("Images");
                WriteEmf("BasePlate_Front_a.emf", 300, 150);
                // Front and front differ only in letter case, and both are taken as the same Front
                // type.
                WriteEmf("BasePlate_front_b.emf", 1200, 2400);
                var report = NewReport();

                Assert.True(UtilsBase.addJointDetailPictures(report, joint, module, format, "EC3_BasePlate"));
                // A module name with no matching pictures returns false and adds nothing, which is
                // why only two img tags are found below.
                Assert.False(UtilsBase.addJointDetailPictures(report, joint, module, format, "EC3_NoPictures"));

                string sHtml = Html(report);
                string sOut = joint.GetModuleOutputFileName(module);
                var aSizes = new List<Size>();
                foreach (string sPicture in new[] { sOut + "_Front_1" + sExtension, sOut + "_Front_2" + sExtension })
                {
                    using (var img = Image.FromFile(sPicture))
                    {
                        // HTML reports get JPEG pictures and RTF reports get BMP.
                        Assert.Equal(sImageFormat, img.RawFormat.ToString());
                        aSizes.Add(img.Size);
                    }
                    Assert.Contains("<img src=\"" + Path.GetFileName(sPicture) + "\"", sHtml);
                }
                // One scale for the type: the longest side of all (2400 px) is drawn at 600 px.
                Assert.Equal(new[] { new Size(75, 37), new Size(300, 600) }, aSizes.OrderBy(sz => sz.Width));
                Assert.Equal(2, Regex.Matches(sHtml, "<img").Count);
            }
            finally
            {
                // The current directory belongs to the whole process, so it is restored even when
                // an assertion fails.
                Directory.SetCurrentDirectory(sOldDirectory);
            }
        }

        [Theory]
        [InlineData("2+3*4", 14.0)]
        [InlineData("(2+3)*4", 20.0)]
        [InlineData("10-4-3", 3.0)]
        [InlineData("2^3^2", 512.0)]
        [InlineData("-2^2", -4.0)]
        [InlineData("2*-3 + -(1.5+0.5)", -8.0)]
        [InlineData("max(1, 7, 3) + sqrt(16)*abs(-2)", 15.0)]
        // null: Error, Result 0.
        [InlineData("(2+3", null)]
        [InlineData("2+3)", null)]
        [InlineData("PlateWidth*2", null)]
        [InlineData("2*", null)]
        [InlineData("2 3", null)]
        [InlineData("tan(1)", null)]
        [InlineData("sqrt(4, 9)", null)]
        public void MathEvaluatorHonoursPrecedenceBracketsUnaryMinusAndFunctionsAndFailsOnMalformedInput(string sExpression, double? dfExpected)
        {
            // The three steps must run in this order. Error and Result are read only after
            // EvaluatePostfix.
            var evaluator = new MathEvaluator();
            evaluator.Parse(sExpression);
            evaluator.Infix2Postfix();
            evaluator.EvaluatePostfix();

            Assert.Equal(dfExpected == null, evaluator.Error);
            Assert.Equal(dfExpected ?? 0, evaluator.Result, 9);
        }
    }
}
