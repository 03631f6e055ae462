/*
 * Static helpers that fill a joint design report with tables of internal forces, connected
 * elements, section properties and weld thicknesses, with pictures of the joint and with described
 * joint parameters. They also write results back to the joint. Each table helper builds a complete
 * DocumentTable and appends it to the last entry of report.Description, so the caller must have
 * added a description first. Labels are localized strings read from AstCrtlDb by numeric id.
 * Values pass through a UnitFormattableString whose format names, such as "{0:Distance}", select
 * the unit. Parameter descriptions are split into words by GetWords and then handled, in order, by
 * IsProfile, IsBolt or an expression evaluator.
 */
using AstDocReport;
using AstSTEELAUTOMATIONLib;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using DSCPROFILESACCESSCOMLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using StringFormats = JointDesignUtils;

namespace JointDesignUtils
{
    /// <summary>
    /// Stateless container: every member is static or constant, and the report, joint and module
    /// objects are passed in by each caller.
    /// </summary>
    public class UtilsBase
    {       
        public const int SPACE_BTW_CTRLS = 5;

        #region Externs
        /// <summary>
        /// Win32 imports from kernel32 for loading a module without running it and for releasing
        /// it; the constant below is the LoadLibraryEx flag value that loads a file as an exclusive
        /// data file.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibraryEx(String lpFileName, IntPtr hFile, UInt32 dwFlags);
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);
        const int LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040;
        #endregion

        #region Utils functions
        public static void addForcesAtEdges()
        {
        }
        
        /// <summary>
        /// Adds a four-column table with one header row and one row per load case, showing the
        /// moment, normal or overlapping force, and shear for each case. The dfM, dfN and dfV
        /// arrays are read in parallel with caseName by index.
        /// </summary>
        public static void addLoadingCases(                 
            JointDesignReportBase report,        
            StringFormats.UnitFormattableString genericString,
            double[] dfM, double[] dfN, double[] dfV, string[] caseName)
        {        
            DocumentTable documentTable = new DocumentTable();
            documentTable.Name = AstCrtlDb.Instance.readUPS_PRP(96843); // 'Internal forces'
            documentTable.Width = 400;

            // Rows are sized from caseName alone, before the lengths are checked, so the table
            // always has caseName.Length + 1 rows even when the data rows stay blank.
            documentTable.Row = new TableRow[caseName.Length + 1];
            for (int i = 0; i < documentTable.Row.Length; i++)
            {               
                documentTable.Row[i] = new TableRow();
                documentTable.Row[i].Column = new TableColumn[4];
                for (int j = 0; j < documentTable.Row[i].Column.Length; j++)
                {                    
                    documentTable.Row[i].Column[j] = new TableColumn();
                }
            }

            documentTable.Row[0].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(96844);                   //'Load Case'
            documentTable.Row[0].Column[1].Text = AstCrtlDb.Instance.readUPS_PRP(41200);                   //'Bending'
            // Only the third header depends on the design code: EC3 reports label it with one
            // string and all others with a GUI string; the cell still holds dfN either way.
            if (report.IsEC3)
                documentTable.Row[0].Column[2].Text = AstCrtlDb.Instance.readUPS_PRP(41201) ;              // 'Normal'
            else documentTable.Row[0].Column[2].Text = AstCrtlDb.Instance.readGUI_PRP(89203);              //'Overlapping'
            documentTable.Row[0].Column[3].Text = AstCrtlDb.Instance.readUPS_PRP(41202);                   //'Shear'

            // Data is written only when all four arrays have the same non-zero length. With a
            // mismatch, for example three names but two moments, the header and three empty rows
            // are still added, so nothing is indexed out of range.
            if (caseName.Length > 0 && dfM.Length == caseName.Length && dfN.Length == caseName.Length && dfV.Length == caseName.Length)
            {
                for (int i = 0; i < caseName.Length; i++)
                {
                    documentTable.Row[i + 1].Column[0].Text = caseName[i];
                    documentTable.Row[i + 1].Column[0].Align = TableAlignment.TA_LEFT;
                    documentTable.Row[i + 1].Column[1].Text = genericString.Format("{0:Moment}", dfM[i]);
                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Force}", dfN[i]);                    
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Force}", dfV[i]);
                }
            }
            // Appends to the most recently added description, so the table lands in whichever
            // section the caller opened last.
            report.Description[report.Description.Length - 1].AddTable(documentTable);

        }

        /// <summary>
        /// Gate that callers run before analysis: it returns true when at least one load case name
        /// exists. Otherwise it turns the report into a single warning and writes the report files,
        /// then returns false.
        /// </summary>
        public static bool checkInputForces(
            JointDesignReportBase report,
            StressModuleJoint joint,
            INodeStressAppModule module,
            eDetailedReportFormat format,
            string[] caseName)
        {
            // A null array and an empty array both count as having no forces.
            if (caseName != null && (caseName.Length > 0)) return true;
            
            string sTolerate = AstCrtlDb.Instance.readUPS_PRP(97109); // 'To be able to analyze the joint you must  set and select at least on set of internal forces for that module'
            // When the report already has content, everything is dropped except the first
            // description's title. That title is re-added with one highlighted warning paragraph,
            // and the detailed report is regenerated as HTML or RTF beside the module output file.
            if(report.Description != null && report.Description.Length>0 )
            {
                string title = report.Description[0].Name;
                // Clearing Description before AddDescription makes the new title index 0, which
                // the next line relies on.
                report.Description = null;
                report.AddDescription(title);
                report.Description[0].AddParagraph(sTolerate, ParagraphStatus.PS_HIGHLIGHT);
                if (format == eDetailedReportFormat.HTML)
                    report.GenerateDetailedReport(joint.GetModuleOutputFileName(module) + ".html");
                else report.GenerateDetailedRTFReport(joint.GetModuleOutputFileName(module) + ".rtf");
            }

            // The plain-text warning file is written in every failing case, including when the
            // report had no descriptions and no detailed report was produced.
            report.GenerateWarningReport(joint.GetModuleOutputFileName(module) + ".txt", sTolerate);
            return false;
        }

        /// <summary>
        /// Closes a report with a conclusion chapter. Only JointStatus_WARNING gets the warnings
        /// section; every other status, including success values, gets the error section. An empty
        /// normal paragraph follows as the chapter body.
        /// </summary>
        public static void addConclusion(JointDesignReportBase Report,
            AstSTEELAUTOMATIONLib.eJointStatus status)
        {
            // Adding Conclusion Chapter
            Report.AddChapter(AstCrtlDb.Instance.readUPS_PRP(96847)); //'Conclusion'
            if (status == AstSTEELAUTOMATIONLib.eJointStatus.JointStatus_WARNING)
                Report.AddSection(AstCrtlDb.Instance.readUPS_PRP(96845)); //'Warnings'
            else Report.AddSection(AstCrtlDb.Instance.readUPS_PRP(96846));//'Error: Please review the input data.'
            Report.AddParagraph("", AstDocReport.ParagraphStatus.PS_NORMAL);

        }

        /// <summary>
        /// Stores the connection capacity summary on the joint under three fixed keys: the error
        /// count as is, and the max and min ratios as percentages.
        /// </summary>
        public static void SetParametersConnectionCapacity(AstSTEELAUTOMATIONLib.StressModuleJoint pCurJoint,
            AstSTEELAUTOMATIONLib.INodeStressAppModule NSAModule,
            JointDesignReportBase Report)
        {

            pCurJoint.SetJointNSAModuleSpecificData(NSAModule, Report.ConnectionCapacity.NumberOfErrors, "ConnectionCapacityErrorsNumber");
            // Ratios are multiplied by 100 before storing, so a ratio of 0.87 is saved as 87.
            pCurJoint.SetJointNSAModuleSpecificData(NSAModule, Report.ConnectionCapacity.RatioMax * 100.0, "ConnectionCapacityMaxRatio");
            pCurJoint.SetJointNSAModuleSpecificData(NSAModule, Report.ConnectionCapacity.RatioMin * 100.0, "ConnectionCapacityMinRatio");
        }

        #endregion

        #region Pictures

        /// <summary>
        /// Adds every picture type listed for the design module and returns true if at least one
        /// image reached the report. Drawing uses System.Drawing, hence Windows only.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool addJointDetailPictures(JointDesignReportBase report,
            AstSTEELAUTOMATIONLib.StressModuleJoint pJoint,
            AstSTEELAUTOMATIONLib.INodeStressAppModule NSAModule,
            eDetailedReportFormat reportFormat,
            string designModuleInternalName)
        {


            bool reportSet = false;
            try
            {
                // Any exception, from this lookup or from drawing a picture, ends the loop
                // silently; pictures added before the failure stay in the report and the flag
                // keeps its value.
                string[] names = AstorJointsCalculation.Instance.GetJointDesignReportPictures(designModuleInternalName);

                // The loop does not stop at the first success, so every listed picture type is
                // tried.
                foreach (var picture in names)
                {
                    if (addJointDetailPicture(report, pJoint, NSAModule, reportFormat, picture))
                        reportSet = true;
                }
            }
            catch (Exception)
            { }
            return reportSet;
        }


        /// <summary>
        /// Converts the EMF files whose names contain pictureType into raster files next to the
        /// module output and adds each saved file to the report. Returns false when the image
        /// folder is missing or no file was saved.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private static bool addJointDetailPicture(
        JointDesignReportBase report,
        StressModuleJoint pJoint,
        INodeStressAppModule NSAModule,
        eDetailedReportFormat reportFormat,
        string pictureType)
        {


            bool pictureSet = false;
            // The output file name has no extension; it serves both as the base for the image
            // folder lookup and as the prefix of the generated picture files.
            String fileName = pJoint.GetModuleOutputFileName(NSAModule);

            // Appending ".txt" keeps GetDirectoryName from treating the last part of the output
            // name as an extension-less folder.
            string directoryName = Path.GetDirectoryName(fileName + ".txt");
            string sDir = "";
            // The image folder is found by dropping the last three folders of the output
            // directory. For example, C:\P\A\B\C gives the parts C:, P, A, B and C, keeps the
            // first two, and yields C:\P\Images. With three or fewer parts nothing is kept and the
            // relative path "Images" is used.
            string[] directories = directoryName.Split(char.Parse("\\"));
            for (int iDir = 0; iDir < directories.Length - 3; iDir++)
            {
                sDir = sDir + directories[iDir] + "\\";
            }
            string pathString = sDir + "Images";

            // put the files
            DirectoryInfo dir = new DirectoryInfo(pathString);

            // A missing image folder is not an error; the picture type is simply reported as not
            // set.
            if (!dir.Exists)
                return pictureSet;

            // Only Enhanced Metafiles are considered, and matching is a case-insensitive substring
            // test on the file name, so one picture type can match several files.
            FileInfo[] files = dir.GetFiles("*.emf");

            // First pass: scale becomes the largest of width/600 and height/600 over all matching
            // pictures, so the biggest side of the biggest picture maps to 600 px. Example:
            // 1800x900 and 1200x2400 give scale 4, drawn as 450x225 and 300x600.
            int maxSize = 600;
            double scale = 0;

            foreach (FileInfo file in files)
            {

                // The same filter as the second pass, so the scale is computed over exactly the
                // files that will be drawn.
                if (file.Name.ToUpperInvariant().Contains(pictureType.ToUpperInvariant()))
                {
                    using Metafile img = new Metafile(pathString + "\\" + file.Name);

                    double ratio = (double)img.Width / maxSize;
                    if (ratio > scale)
                        scale = ratio;

                    ratio = (double)img.Height / maxSize;
                    if (ratio > scale)
                        scale = ratio;


                }


            }
            // Second pass draws each match scaled by the common factor so all pictures of one type
            // share the same scale. If no file matches, scale stays 0 and this loop does nothing.
            int indexImg = 1;
            foreach (FileInfo file in files)
            {
                if (file.Name.ToUpperInvariant().Contains(pictureType.ToUpperInvariant()))
                {
                    using Metafile img = new Metafile(pathString + "\\" + file.Name);


                    // Dividing by a scale below 1 enlarges: if the largest matching picture is
                    // 300x150, the scale is 0.5 and it is drawn at 600x300.
                    int imageWidth = (int)(img.Width / scale);
                    int imageHeight = (int)(img.Height / scale);

                    // create a bitmap
                    using Bitmap bitmap = new Bitmap(imageWidth, imageHeight);
                    // get Graphics for the Bitmap
                    using Graphics gr = Graphics.FromImage(bitmap);
                    // create a rectangle
                    Rectangle r = new Rectangle(0, 0, imageWidth, imageHeight);
                    // create a brush
                    using SolidBrush solidBrush = new SolidBrush(Color.White);
                    //  draw a rectangle on our graphics
                    gr.FillRectangle(solidBrush, r);
                    gr.DrawImage(img, r);

                    // save image
                    string extension = ".bmp";
                    // HTML reports get JPEG files and all other formats get BMP; the extension and
                    // the encoder are chosen by the same test, so they always agree.
                    if (reportFormat == eDetailedReportFormat.HTML)
                        extension = ".jpg";

                    // Files are named after the output file plus type and a 1-based index, for
                    // example name_Front_1.jpg, and overwrite files from earlier runs with the
                    // same name.
                    string pictureFileName = fileName + "_" + pictureType + "_" + indexImg + extension;


                    if (reportFormat == eDetailedReportFormat.HTML)
                        bitmap.Save(pictureFileName, ImageFormat.Jpeg);
                    else bitmap.Save(pictureFileName, ImageFormat.Bmp);

                    // The index only advances after a file is confirmed on disk, so the numbering
                    // of added pictures has no gaps.
                    if (File.Exists(pictureFileName))
                    {
                        // Only the bare file name is passed, so the report must be written to the
                        // same folder as the pictures to resolve them.
                        report.AddPicture(Path.GetFileName(pictureFileName));
                        indexImg++;
                        pictureSet = true;
                    }

                }
            }

            return pictureSet;
        }

        #endregion
       
        /// <summary>
        /// Writes the "principal dimensions" subsection: one paragraph per joint parameter
        /// description, with its value taken from the joint. Each entry is handled separately, and
        /// an entry that throws is left out without stopping the rest.
        /// </summary>
        public static void addJointDescription(JointDesignReportBase report,
            INodeStressAppModule NSAModule,
            StringFormats.UnitFormattableString genericString)
        {
            string prefix = "";
            // The lookup key is the design code prefix, EC3, NA or nothing, then the joint name
            // and "_NSAModule", all upper-cased. For example, an EC3 module on joint Base gives
            // EC3BASE_NSAMODULE.
            if (NSAModule.ModuleName.StartsWith("EC3"))
                prefix = "EC3";
            else if (NSAModule.ModuleName.StartsWith("NA"))
                prefix = "NA";
            prefix = prefix + NSAModule.Joint.JointName + "_NSAModule";
            prefix = prefix.ToUpperInvariant();

            // The three lists are used in parallel by index: the label text, the parameter
            // expression, and the unit type code for getStringFormula.
            AstorJointsCalculation.Instance.getJointParametersDescription(prefix, out List<string> valueDescriptions, out List<string> fieldParameters, out List<int> fieldUnitType);

            report.AddSubSection(AstCrtlDb.Instance.readUPS_PRP(83732));       // 'Validation of principal dimensions'

            for (int i = 0; i < valueDescriptions.Count; i++)
            {
                try
                {
                    string blank = string.Empty;
                    // A space separates label and value unless the label already ends in
                    // whitespace. An empty label throws here, and the catch below drops that
                    // entry.
                    if (!Char.IsWhiteSpace(valueDescriptions[i][valueDescriptions[i].Length - 1]))
                        blank = " ";
                    // A parameter string shorter than two characters gives no words. The lWords[0]
                    // access further down then throws and the entry is skipped.
                    List<Word> lWords = GetWords(fieldParameters[i]);                   
                    bool ok = false;
                    // check is profile
                    ok = IsProfile(report, genericString, NSAModule, fieldUnitType[i], valueDescriptions[i], lWords);
                    // Order matters: a profile needs exactly two valid words, and IsBolt claims
                    // almost any other entry with two or more valid words. The expression path
                    // below is reached only when IsBolt refused, threw, or fewer than two valid
                    // words exist.
                    if (!ok) ok = IsBolt(report, genericString, NSAModule, fieldUnitType[i], valueDescriptions[i], lWords);
                    if (ok == false)
                    {
                        // Several words form an expression: each valid word is replaced by its
                        // formatted joint value when one exists, and separators and unknown names
                        // are kept as text, giving a string such as "200+10".
                        if (lWords.Count > 1)
                        {
                            string fieldParameter = string.Empty;
                            for (int p = 0; p < lWords.Count; p++)
                            {
                                if (lWords[p].IsValid)
                                {
                                    var value = Utils.getJointParameter(NSAModule.Joint, lWords[p].word, null);
                                    // check in the case of catching errors report
                                    if (value != null)
                                        fieldParameter += genericString.Format(getStringFormula(fieldUnitType[i]), value);
                                    else fieldParameter += lWords[p].word;
                                }
                                else fieldParameter += lWords[p].word;
                            }
                            // Parse, Infix2Postfix and EvaluatePostfix must run in this order. The
                            // result is used only when Error stays false; otherwise the
                            // substituted text is printed as is.
                            MathEvaluator evaluator = new MathEvaluator();
                            evaluator.Parse(fieldParameter);
                            evaluator.Infix2Postfix();
                            evaluator.EvaluatePostfix();
                            if (!evaluator.Error)
                            {
                                fieldParameter = evaluator.Result.ToString();
                            }
                            report.AddParagraph(valueDescriptions[i] + blank + fieldParameter);
                        }
                        else if (lWords[0].IsValid)
                        {

                            // A single valid word is looked up directly. A null value prints the
                            // word itself, so a missing parameter shows its name in the report
                            // instead of a number.
                            var value = Utils.getJointParameter(NSAModule.Joint, lWords[0].word, null);
                            // check in the case of catching errors report
                            if (value != null)
                                report.AddParagraph(valueDescriptions[i] + blank + genericString.Format(getStringFormula(fieldUnitType[i]), value));
                            else report.AddParagraph(valueDescriptions[i] + lWords[0].word);
                        }
                        else
                        {
                            // A single word that is not a valid name, such as literal text, is
                            // printed verbatim after the label.
                            report.AddParagraph(valueDescriptions[i] + lWords[0].word);

                        }
                    }
                }
                catch (Exception)
                {

                }
            }          
        }

        /// <summary>
        /// Adds two tables for the joint's input objects: their dimensions and material, then
        /// section properties for the beams only. Elements supplies the label for each input object
        /// by index and must have at least as many entries as InputObjects.
        /// </summary>
        public static void addConnectedElements(JointDesignReportBase report,
            AstSTEELAUTOMATIONLib.StressModuleJoint pJoint,
            StringFormats.UnitFormattableString genericString,
            List<string> Elements)
        {
            List<IBeam> lBeam = new List<IBeam>();
            List<string> lElements = new List<string>();
            DocumentTable documentTable = new DocumentTable();
            documentTable.Name = AstCrtlDb.Instance.readUPS_PRP(97101); // 'Specified connection elements'
            documentTable.Width = 800;

            // One row per input object plus a header, with nine columns. Cells that do not apply
            // to a kind of object, such as web thickness for a plate, stay empty.
            documentTable.Row = new TableRow[pJoint.InputObjects.Count + 1];
            for (int i = 0; i < documentTable.Row.Length; i++)
            {                
                documentTable.Row[i] = new TableRow();
                documentTable.Row[i].Column = new TableColumn[9];
                for (int j = 0; j < documentTable.Row[i].Column.Length; j++)
                {                    
                    documentTable.Row[i].Column[j] = new TableColumn();
                }
            }

            documentTable.Row[0].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(96835);                   //'Element No.'
            documentTable.Row[0].Column[1].Text = AstCrtlDb.Instance.readUPS_PRP(96836);                   //'Element name'
            documentTable.Row[0].Column[2].Text = AstCrtlDb.Instance.readUPS_PRP(31152) ;                  // 'Height'
            documentTable.Row[0].Column[3].Text = AstCrtlDb.Instance.readUPS_PRP(31102);                   //'Width'
            documentTable.Row[0].Column[4].Text = AstCrtlDb.Instance.readUPS_PRP(96837);                   //'Web thickness'
            documentTable.Row[0].Column[5].Text = AstCrtlDb.Instance.readUPS_PRP(96838);                   //'Flange thickness'
            documentTable.Row[0].Column[6].Text = AstCrtlDb.Instance.readUPS_PRP(96839);                   //'Radius'
            documentTable.Row[0].Column[7].Text = AstCrtlDb.Instance.readUPS_PRP(14402);                   //'Material'
            documentTable.Row[0].Column[8].Text = AstCrtlDb.Instance.readUPS_PRP(18210);                   //'Member Astor ID'
                  
            for (int i = 0; i < pJoint.InputObjects.Count; i++)
            {
                // The material is read for every object through the IEqualPartObject cast, even
                // though beams take theirs from ProfileData further down.
                Material material = new Material(((IEqualPartObject)pJoint.InputObjects[i]).Material);
                documentTable.Row[i + 1].Column[0].Text = Elements[i];
                // Plates, slabs, walls and footings report their length in the Height column and
                // their width in the Width column. External connection elements use the X and Y
                // axis lengths of their coordinate system.
                if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTPLATE_CLASS))
                {
                    IPlate plate = (IPlate)pJoint.InputObjects[i];
                    documentTable.Row[i + 1].Column[1].Text = plate.Name;
                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Distance}", plate.Length);
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Distance}", plate.Width);
                    documentTable.Row[i + 1].Column[7].Text = material.MaterialRunName; // mateName
                }
                else if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTSLAB_CLASS))
                {
                    ISlab slab = (ISlab)pJoint.InputObjects[i];
                    documentTable.Row[i + 1].Column[1].Text = slab.Name;
                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Distance}", slab.Length);
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Distance}", slab.Width);
                    documentTable.Row[i + 1].Column[7].Text = material.MaterialRunName; // mateName
                }
                else if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTWALL_CLASS))
                {
                    IWall wall = (IWall)pJoint.InputObjects[i];
                    documentTable.Row[i + 1].Column[1].Text = wall.Name;
                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Distance}", wall.Length);
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Distance}", wall.Width);
                    documentTable.Row[i + 1].Column[7].Text = material.MaterialRunName; // mateName
                }
                else if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTFOOTING_CLASS))
                {
                    IFootingIsolated footing = (IFootingIsolated)pJoint.InputObjects[i];
                    documentTable.Row[i + 1].Column[1].Text = footing.Name;
                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Distance}", footing.Length);
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Distance}", footing.Width);
                    documentTable.Row[i + 1].Column[7].Text = material.MaterialRunName; // mateName
                }
                else if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTEXTERNALCE_CLASS))
                {
                    IExternalConElement externalConElement = (IExternalConElement)pJoint.InputObjects[i];
                    ICS3d cs = externalConElement.getCS();
                    documentTable.Row[i + 1].Column[1].Text = externalConElement.Name;
                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Distance}", cs.XAxis.Length);
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Distance}", cs.YAxis.Length);
                    documentTable.Row[i + 1].Column[7].Text = material.MaterialRunName; // mateName
                }               
                else
                {
                    // Any object that is not one of the kinds above is cast to IBeam, so another
                    // non-beam kind would throw here. The beams are collected with their labels
                    // for the section table.
                    lBeam.Add((IBeam)pJoint.InputObjects[i]);
                    lElements.Add(Elements[i]);
                    // We need to set position, otherwise we will use the default position (start) and the dimensions of an object can change more significant                    
                    Utils.getJointLocalization(pJoint, out IPoint3d jointLocation);
                    // Dimensions are read at the joint location, because a profile can differ
                    // along the member, as in a tapered beam.
                    ProfileData profData = new ProfileData((IBeam)pJoint.InputObjects[i], jointLocation);                   
                    // Tapered, glulam and curved beams show their own name; other beams show the
                    // run name of their profile type.
                    if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTTBEAM_CLASS))
                    {
                        documentTable.Row[i + 1].Column[1].Text = ((ITaperedBeam)pJoint.InputObjects[i]).Name;
                    }
                    else if (pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTGLBEAM_CLASS) ||
                        pJoint.InputObjects[i].IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTCURVEDBEAM_CLASS))
                    {
                        documentTable.Row[i + 1].Column[1].Text = ((IBeam)pJoint.InputObjects[i]).Name;
                    }
                    else
                    {
                        documentTable.Row[i + 1].Column[1].Text = ((IBeam)pJoint.InputObjects[i]).getProfType().getRunname();
                    }

                    documentTable.Row[i + 1].Column[2].Text = genericString.Format("{0:Distance}", profData.H);
                    documentTable.Row[i + 1].Column[3].Text = genericString.Format("{0:Distance}", profData.W);
                    documentTable.Row[i + 1].Column[4].Text = genericString.Format("{0:Distance}", profData.tw);
                    documentTable.Row[i + 1].Column[5].Text = genericString.Format("{0:Distance}", profData.tf);
                    documentTable.Row[i + 1].Column[6].Text = genericString.Format("{0:Distance}", profData.R);
                    documentTable.Row[i + 1].Column[7].Text = profData.Material.MaterialRunName;
                }
                // The identifier column is filled for every kind of object.
                documentTable.Row[i + 1].Column[8].Text = Utils.GetAstID(pJoint, pJoint.InputObjects[i]);
            }
            report.Description[report.Description.Length - 1].AddTable(documentTable);

            //Add steel parameters
            DocumentTable documentTableSteel = new DocumentTable();
            documentTableSteel.Name = AstCrtlDb.Instance.readUPS_PRP(97102); // 'Steel parameters'
            // Width grows with the number of beams: two beams give 300 + 200 = 500. Column 0 holds
            // the property names and column j+1 the beam at lBeam index j.
            documentTableSteel.Width = 300 + lBeam.Count * 100;

            documentTableSteel.Row = new TableRow[7];
            for (int i = 0; i < documentTableSteel.Row.Length; i++)
            {
                documentTableSteel.Row[i] = new TableRow();
                documentTableSteel.Row[i].Column = new TableColumn[lBeam.Count + 1];
                for (int j = 0; j < documentTableSteel.Row[i].Column.Length; j++)
                {                    
                    documentTableSteel.Row[i].Column[j] = new TableColumn();
                }
            }
           
            documentTableSteel.Row[0].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(178); // 'Parameter'
            documentTableSteel.Row[1].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(97103); // 'Area (A)'
            documentTableSteel.Row[2].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(97104); // 'Shear area (Avz)'
            documentTableSteel.Row[3].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(97105); // 'Moment of inertia (Iy)'
            documentTableSteel.Row[4].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(97106); // 'Elastic section modulus (Wy)'
            documentTableSteel.Row[5].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(97107); // 'Plastic section modulus (Wy,pl)'
            documentTableSteel.Row[6].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(97108); // 'Plastic section modulus (Wz,pl)'

            // Left alignment is set on all data rows, including the label column; the header row 0
            // keeps the default.
            for (int j = 0; j < lBeam.Count + 1; j++)
            {
                for (int i = 1; i < 7; i++)
                {
                    documentTableSteel.Row[i].Column[j].Align = TableAlignment.TA_LEFT;
                }
                
            }
            bool errorData = false;
            for (int i = 0; i < lBeam.Count; i++)
            {
                AstSTEELAUTOMATIONLib.IProfType profType = lBeam[i].getProfType();
                // A beam without a profile type, or without structural data, leaves its whole
                // column blank, including the header, and does not set the error flag.
                if (profType != null)
                {
                    documentTableSteel.Row[0].Column[i + 1].Text = lElements[i];
                    AstSTEELAUTOMATIONLib.IProfCalcVal data = profType.getStructuralDataInfo();
                    if (data != null)
                    {
                        documentTableSteel.Row[1].Column[i + 1].Text = genericString.Format("{0:Area}", data.a);
                        documentTableSteel.Row[2].Column[i + 1].Text = genericString.Format("{0:Area}", data.Avz);
                        documentTableSteel.Row[3].Column[i + 1].Text = genericString.Format("{0:MomentInertia}", data.Iy);
                        documentTableSteel.Row[4].Column[i + 1].Text = genericString.Format("{0:SectionModulus}", data.wy);
                        documentTableSteel.Row[5].Column[i + 1].Text = genericString.Format("{0:SectionModulus}", data.Wypl);
                        documentTableSteel.Row[6].Column[i + 1].Text = genericString.Format("{0:SectionModulus}", data.Wzpl);
                        // The flag latches: once any beam has a zero area, shear area, inertia or
                        // modulus, it stays true and one highlighted warning is added under the
                        // table.
                        if (!errorData)
                        {
                            errorData = data.a == 0 || 
                                        data.Avz == 0 ||
                                        data.Iy == 0 ||
                                        data.wy == 0 ||
                                        data.Wypl == 0 ||
                                        data.Wzpl == 0;
                        }
                    }
                }

            }
            report.Description[report.Description.Length - 1].AddTable(documentTableSteel);

            if (errorData)
                report.Description[report.Description.Length - 1].AddParagraph(AstCrtlDb.Instance.readUPS_PRP(13115), ParagraphStatus.PS_HIGHLIGHT); //  'Profile data was not provided properly, please provide these information first'
        }

        /// <summary>
        /// Returns the localized type label for a concrete element. The checks run in order: curved
        /// or glulam beam, wall, slab, footing. Any other object gets the fallback label, so an
        /// object matching several kinds gets the first.
        /// </summary>
        public static string getConcreteElemNameForTable(IAstObject pObj)
        {
            if (pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTCURVEDBEAM_CLASS) ||
                pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTGLBEAM_CLASS))
                return AstCrtlDb.Instance.readUPS_PRP(33112);
            if (pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTWALL_CLASS))
                return AstCrtlDb.Instance.readUPS_PRP(41);
            if (pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTSLAB_CLASS))
                return AstCrtlDb.Instance.readUPS_PRP(42);
            if (pObj.IsKindOf(AstSTEELAUTOMATIONLib.eClassType.ASTFOOTING_CLASS))
                return AstCrtlDb.Instance.readUPS_PRP(43);
            return AstCrtlDb.Instance.readUPS_PRP(88491);
        }

        #region Private
        /// <summary>
        /// Treats the entry as a profile when it has exactly two valid words, a family parameter
        /// and a profile-name parameter. Returns true only if that pair exists in the profile
        /// database and a paragraph was added.
        /// </summary>
        private static bool IsProfile(JointDesignReportBase report, StringFormats.UnitFormattableString genericString, INodeStressAppModule NSAModule, int unitType, string description, List<Word> words)
        {
            bool ok = false;
            // Separator and literal words are ignored, so "Fam/Prof" and "Fam Prof" both reach the
            // two-name check.
            Word[] wordsp = Array.FindAll(words.ToArray(), d => d.IsValid);

            if (wordsp.Length == 2)
            {
                try {

                    string familyName = (string)Utils.getJointParameter(NSAModule.Joint, wordsp[0].word, "");
                    string profName = (string)Utils.getJointParameter(NSAModule.Joint, wordsp[1].word, "");

                    // Creates the profile-access COM object from its class id, and uses it through
                    // the IProfType interface. Any COM or cast failure ends in the catch and
                    // returns false.
                    AstSTEELAUTOMATIONLib.IProfType oProfType = (AstSTEELAUTOMATIONLib.IProfType)(DSCPROFILESACCESSCOMLib.ProfType)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("3E53EA3B-BA1F-4619-8948-D531F759105B")));
                    oProfType.createProfType(familyName, profName);
                    // Only an existence result of exactly 1 counts. Otherwise nothing is written
                    // and the caller falls through to IsBolt.
                    if (oProfType.existsInDatabase() == 1)
                    {
                        string blank = string.Empty;
                        if (!Char.IsWhiteSpace(description[description.Length - 1]))
                            blank = " ";
                        report.AddParagraph(description + blank + genericString.Format(getStringFormula(unitType), oProfType.getRunname()));
                        ok = true;
                    }
                }
                catch (Exception)
                {

                }
            }
            return ok;
        }

        /// <summary>
        /// Describes a bolt group from the joint parameters. With five valid words it prints the
        /// total bolt count; with any other count of two or more it prints diameter, grade and
        /// optionally tensile area.
        /// </summary>
        private static bool IsBolt(JointDesignReportBase report, StringFormats.UnitFormattableString genericString,
                                   INodeStressAppModule NSAModule, int unitType, string description, List<Word> words)
        {
            bool ok = false;
           
            Word[] wordsp = Array.FindAll(words.ToArray(), d => d.IsValid);

            string allWords = string.Empty;
            for (int p = 0; p < words.Count; p++)
            {
                allWords += words[p].word;
            }

            // The "EndPlate" test is case-sensitive and runs on all words joined, separators
            // included.
            if (wordsp.Length >= 2 && !allWords.Contains("EndPlate"))
            {
                try {
                    string boltGrade = string.Empty;
                    double boltDiameter = 0;
                    double area = 0;
                    string blank = string.Empty;
                    if (!Char.IsWhiteSpace(description[description.Length - 1]))
                        blank = " ";

                    // A null value from either lookup makes the GetType calls below throw. The
                    // catch then returns false, so a missing parameter sends the entry on to the
                    // expression path.
                    object boltDim = Utils.getJointParameter(NSAModule.Joint, wordsp[0].word, null);
                    object nlines = Utils.getJointParameter(NSAModule.Joint, wordsp[1].word, null);

                    // Five words read as the first value plus one times the sum of the other four.
                    // For example, 2, 1, 3, 3 and 0 give (2+1)*(1+3+3+0) = 21, printed with the
                    // "N" format. If any of the five is not an int, nothing is written and false
                    // is returned.
                    if (wordsp.Length == 5)
                    {
                        object boltsLine1 = Utils.getJointParameter(NSAModule.Joint, wordsp[2].word, null);
                        object boltsLine2 = Utils.getJointParameter(NSAModule.Joint, wordsp[3].word, null);
                        object boltsLine3 = Utils.getJointParameter(NSAModule.Joint, wordsp[4].word, null);

                        if (boltDim.GetType() == typeof(int) && nlines.GetType() == typeof(int) &&
                            boltsLine1.GetType() == typeof(int) && boltsLine2.GetType() == typeof(int) && boltsLine3.GetType() == typeof(int))
                        {
                            int totalBoltNumbers = (((int)boltDim + 1) * ((int)nlines + (int)boltsLine1 + (int)boltsLine2 + (int)boltsLine3));
                            string descr = description + blank + genericString.Format(getStringFormula(0), totalBoltNumbers);
                            report.AddParagraph(descr);
                            ok = true;
                        }
                    }
                    else
                    {
                        // The diameter and grade are taken only when the first value is a double
                        // and the second a string. Otherwise the diameter stays 0 and the grade
                        // empty, and the paragraph is still written.
                        if (boltDim.GetType() == typeof(double) && nlines.GetType() == typeof(string))
                        {
                            boltDiameter = (double)boltDim;
                            boltGrade = (string)nlines;

                        }
                        // Called with the name of the second word, not its value, and with the
                        // diameter; the area it returns is printed only when "(as)" is present.
                        Utils.getBoltTensileStressArea(wordsp[1].word, boltDiameter, out area);
                        string fieldParameter = description + blank + genericString.Format(getStringFormula(1), boltDiameter);
                        fieldParameter += " " + boltGrade;
                        // The test ignores case, so "(AS)" or "(As)" in the parameter text also
                        // adds the tensile stress area.
                        if (allWords.ToLowerInvariant().Contains("(as)"))
                            fieldParameter += " (As = " + genericString.Format("{0:Area}", area) + ")";

                        report.AddParagraph(fieldParameter);
                        // In this branch the entry is always claimed once no exception occurred,
                        // even when the diameter and grade could not be read.
                        ok = true;
                    }

                }
                catch (Exception)
                {

                }
            }
            return ok;
        }
        #endregion
        /// <summary>
        /// Turns a unit type code into a format string for UnitFormattableString: 0 count, 1
        /// distance, 2 angle, 3 weight, 4 area, 5 volume. For example, 4 gives "{0:Area}".
        /// </summary>
        private static string getStringFormula(int nVal)
        {
            string val = "";
            switch (nVal)
            {
                case 0://int
                    val = "N";
                    break;
                case 1://Double                
                    val = "Distance";
                    break;
                case 2://Angle    
                    val = "Angle";
                    break;
                case 3://Weight     
                    val = "Weight";
                    break;
                case 4://Area    
                    val = "Area";
                    break;
                case 5://Volume      
                    val = "Volume";
                    break;
            }                       
            // A code outside 0 to 5 leaves the name empty and returns "{0:}".
            return "{0:" + val + "}";
        }

        /// <summary>
        /// Splits a parameter expression into words: each word is either a valid name to look up or
        /// literal text. "ab*Len" gives the literal "ab*" and the name Len, and "LenxWid" gives
        /// Len, the literal "x" and Wid. Input shorter than two characters gives an empty list.
        /// </summary>
        private static List<Word> GetWords(string input)
        {
            string token = string.Empty;
            List<Word> oWord = new List<Word>();           

            for (int j = 0; j < input.Length - 1; j++)
            { 
                // A letter, digit or underscore extends the current name. A lowercase x directly
                // followed by an uppercase letter counts as a separator instead, which splits
                // dimension pairs such as LenxWid.
                if ((char.IsLetterOrDigit(input[j]) || input[j] == '_') &&
                    (input[j] != 'x' || !IsUppercase(input[j + 1].ToString())))
                {
                    token += input[j];
                }
                else if(token.Length >0)
                {
                    // A name shorter than three characters is not looked up: it is kept as literal
                    // text together with the separator that ended it.
                    if (token.Length < 3)
                        oWord.Add(new Word(token += input[j], false));
                    else
                    {
                        oWord.Add(new Word(token, true));
                        oWord.Add(new Word(input[j].ToString(), false));
                    }
                    token = string.Empty;
                }
                else 
                {
                    // A separator with no pending name, such as the second of two in a row, is
                    // appended to the previous word's text, or starts a literal word at the very
                    // start.
                    if(oWord.Count>0)
                        oWord[oWord.Count - 1].word += input[j]; 
                    else
                        oWord.Add(new Word(input[j].ToString(), false));
                }

                // The loop stops one character early, and this step handles the last one. A final
                // letter or digit closes the name and marks it valid whatever its length; any
                // other final character becomes its own literal word.
                if (j == input.Length - 2)
                {
                    if (char.IsLetterOrDigit(input[j + 1]))
                        oWord.Add(new Word(token += input[j + 1], true));
                    else
                    {
                        if (token.Length > 0)
                            oWord.Add(new Word(token, true));
                        oWord.Add(new Word(input[j + 1].ToString(),false));
                    }
                }
            }
            return oWord;

        }

        /// <summary>
        /// Returns true when the string contains any ASCII capital A to Z. GetWords passes a single
        /// character, so non-ASCII capitals do not count as uppercase.
        /// </summary>
        private static bool IsUppercase(string str)
        {
            bool isUppercase = false;
            string pattern = "[A-Z]";
            try
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern);
                if (regex.IsMatch(str))
                    isUppercase = true;
            }
            catch
            {
                isUppercase = false;
            }
            return isUppercase;
        }

        #region weld

        // Print weld thickness to the report
        public static void addWeldsThickness(JointDesignReportBase report,
            StringFormats.UnitFormattableString genericString,
            List<string> weldsThicknessName,
            List<double>weldThicknessValue)
        {
         
            // Only pairs present in both lists are printed. If either list is empty, no table is
            // added at all.
            int count = Math.Min(weldsThicknessName.Count, weldThicknessValue.Count);
            if (count == 0) return;
            // A new table           
            DocumentTable documentTable = new DocumentTable
            {
                // A table caption or name
                Name = AstCrtlDb.Instance.readUPS_PRP(96840), // "Joint weld thickness",
                // A table width
                Width = 400
            };

            int index = 0;

            // Rows are sized from the names list, so when it is longer than the values list the
            // extra rows stay empty.
            documentTable.Row = new TableRow[weldsThicknessName.Count + 1];
            for (int i = 0; i < documentTable.Row.Length; i++)
            {              
                documentTable.Row[i] = new TableRow();
                documentTable.Row[i].Column = new TableColumn[2];
                for (int j = 0; j < documentTable.Row[i].Column.Length; j++)
                {                    
                    documentTable.Row[i].Column[j] = new TableColumn();
                }
            }
            documentTable.Row[index].Column[0].Text = AstCrtlDb.Instance.readUPS_PRP(96841); //"Parameter";
            documentTable.Row[index].Column[1].Text = AstCrtlDb.Instance.readUPS_PRP(87826); // "Value";
            ++index;

            // Row 0 holds the header, so data starts at index 1 and index runs one ahead of i.
            for (int i = 0; i < count; ++i)
            {
                // We try to remove the mnemonic identifier.
                // if not exists is the old report nomenclatures
                string result = PromptsBase.LoadString(weldsThicknessName[i], report.IsEC3);
                // LoadString maps a stored weld name to its localized prompt for the current
                // design code, and a null result keeps the stored name unchanged.
                documentTable.Row[index].Column[0].Text = result == null ? weldsThicknessName[i] : result;          
                documentTable.Row[index].Column[1].Text = genericString.Format("{0:Distance}", weldThicknessValue[i]);
                documentTable.Row[index].Column[0].Align = TableAlignment.TA_LEFT;
              
                ++index;

            }
            // Add table to the report
            report.Description[report.Description.Length - 1].AddTable(documentTable);
        }

        #endregion

    }
}
