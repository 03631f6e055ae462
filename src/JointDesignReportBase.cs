/*
 * Wraps one DocumentReport together with a ConnectionCapacityCalculator, a UnitFormattableString
 * built from the given UnitsManager, and a design-code flag, all created once in the constructor
 * and exposed read-only. The Add methods append sections, paragraphs, load cases, chapters and
 * descriptions by forwarding straight to the report. The Generate methods pass a path to the
 * report's matching output routine, so they work from whatever content was added before them.
 * Name, SubTitle, Description and Chapter read and write report state directly, and the Set
 * methods change its formatting options.
 */
using AstDocReport;

namespace JointDesignUtils
{
    public class JointDesignReportBase
    {

        DocumentReport m_Report;
        ConnectionCapacityCalculator m_ConnectionCapacity;
        UnitFormattableString m_UnitFormattableString;

        /// <summary>
        /// Set only in the constructor and read only through IsEC3; no method here changes its
        /// behaviour based on it.
        /// </summary>
        bool m_bEC3;
        /// <summary>
        /// constructor
        /// </summary>
        public JointDesignReportBase(UnitsManager UM, bool bEC3)
        {
            // Each instance creates its own calculator, string formatter and report, so separate
            // instances never share report content.
            m_bEC3 = bEC3;
            m_ConnectionCapacity = new ConnectionCapacityCalculator();
            m_UnitFormattableString = new UnitFormattableString(UM);
            m_Report = new DocumentReport();
        }

        /// <summary>
        /// IsEC3
        /// </summary>
        public bool IsEC3
        {
            get
            {
                return m_bEC3;
            }
        }
        /// <summary>
        /// UnitFormattableString
        /// </summary>
        public UnitFormattableString GenericString
        {
            get
            {
                return m_UnitFormattableString;
            }
        }
        /// <summary>
        /// DocReport
        /// </summary>
        public DocumentReport DocReport
        {
            get
            {
                return m_Report;
            }
        }
        /// <summary>
        /// ConnectionCapacity
        /// </summary>
        public ConnectionCapacityCalculator ConnectionCapacity
        {
            get
            {
                return m_ConnectionCapacity;
            }
        }

        /// <summary>
        /// AddSection
        /// </summary>
        public void AddSection(string sSectionName)
        {
            // AddSection and the other Add methods keep no state of their own; every call goes
            // straight to m_Report, so the order of calls is the order the report receives
            // content.
            m_Report.AddSection(sSectionName);
        }
        /// <summary>
        /// AddSubSection
        /// </summary>
        public void AddSubSection(string sSectionName)
        {
            m_Report.AddSubSection(sSectionName);
        }

        /// <summary>
        /// AddParagraph
        /// </summary>
        public void AddParagraph(string sParagraphName)
        {
            m_Report.AddParagraph(sParagraphName);
        }
        /// <summary>
        /// AddParagraph
        /// </summary>
        public void AddParagraph(string sParagraphName, ParagraphStatus status)
        {
            m_Report.AddParagraph(sParagraphName, status);
        }

        /// <summary>
        /// AddParagraphBold
        /// </summary>
        public void AddParagraphBold(string sParagraphName)
        {
            // Bold text and pictures are ordinary paragraphs distinguished only by the
            // ParagraphStatus passed, so this and AddPicture behave like AddParagraph with
            // REPORT_BOLD_FONT or REPORT_PICTURE.
            m_Report.AddParagraph(sParagraphName, ParagraphStatus.REPORT_BOLD_FONT);
        }

        /// <summary>
        /// AddPicture
        /// </summary>
        public void AddPicture(string sParagraphName)
        {
            m_Report.AddParagraph(sParagraphName, ParagraphStatus.REPORT_PICTURE);
        }

        /// <summary>
        /// AddLoadCase
        /// </summary>
        public void AddLoadCase(string sCaseName)
        {
            m_Report.AddLoadCase(sCaseName);
        }

        /// <summary>
        /// AddChapter
        /// </summary>
        public void AddChapter(string sChapterName)
        {
            m_Report.AddChapter(sChapterName);
        }

        /// <summary>
        /// AddDescription
        /// </summary>
        public void AddDescription(string sDescriptionName)
        {
            m_Report.AddDescription(sDescriptionName);
        }

        /// <summary>
        /// GenerateShortReport
        /// </summary>
        public void GenerateShortReport(string sReportPath)
        {
            // All the Generate methods take the output path as given and add nothing before
            // handing it to the report.
            m_Report.GenerateShortReport(sReportPath);
        }

        /// <summary>
        /// GenerateConclusionReport
        /// </summary>
        public void GenerateConclusionReport(string sReportPath)
        {
            m_Report.GenerateConclusionReport(sReportPath);
        }

        /// <summary>
        /// GenerateDetailedReport
        /// </summary>
        public void GenerateDetailedReport(string sReportPath)
        {
            m_Report.GenerateDetailedReport(sReportPath);
        }

        /// <summary>
        /// GenerateDetailedRTFReport
        /// </summary>
        public void GenerateDetailedRTFReport(string sReportPath)
        {
            m_Report.GenerateDetailedRTFReport(sReportPath);
        }

        /// <summary>
        /// GenerateWarningReport
        /// </summary>
        public void GenerateWarningReport(string sReportPath, string sWarningContent)
        {
            // Unlike the other generators this one also passes the warning text along with the
            // path.
            m_Report.GenerateWarningReport(sReportPath, sWarningContent);
        }

        /// <summary>
        /// Name, SubTitle and Description keep no copy here; each get and set goes straight to the
        /// report's property.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Report.Name;
            }
            set
            {
                m_Report.Name = value;
            }
        }

        public string SubTitle
        {
            get
            {
                return m_Report.SubTitle;
            }
            set
            {
                m_Report.SubTitle = value;
            }
        }

        public DocumentDescription[] Description
        {
            get
            {
                return m_Report.Description;
            }
            set
            {
                m_Report.Description = value;
            }
        }

        /// <summary>
        /// Chapters are read and replaced on the report's current load case, not on the report
        /// itself, so the array follows whichever load case is current at the moment of the call.
        /// </summary>
        public DocumentChapter[] Chapter
        {
            get
            {
                return m_Report.CurrentLoadCase.Chapter;
            }
            set
            {
                m_Report.CurrentLoadCase.Chapter = value;
            }
        }

        public void SetSupportMathMl(bool bSupportMathMl)
        {
            // These setters write the report's own fields and DisplayOptions directly, so the
            // settings live on the report, not on this wrapper.
            m_Report.m_bSupportMathMl = bSupportMathMl;
        }
        public void SetSupportGreekLetters(bool bSupportGreekLetters)
        {
            m_Report.m_bMakeGreekSubstitutions = bSupportGreekLetters;
        }
        public void SetDisplayFormula(eDisplayOptions formula)
        {
            m_Report.DisplayOptions = formula;
        }
    }
}
