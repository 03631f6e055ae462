// Stand-in for the report library (AstDocReport): a design report document of descriptions and load
// cases, each holding chapters, sections, subsections, paragraphs and tables, written out as an HTML or
// RTF detailed report, a short and a conclusion text report, or a text warning file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace AstDocReport
{
    /// <summary>
    /// How a paragraph is shown; a picture paragraph's text is the name of an image file beside the report.
    /// </summary>
    public enum ParagraphStatus
    {
        PS_NORMAL,
        PS_HIGHLIGHT,
        REPORT_BOLD_FONT,
        REPORT_PICTURE
    }

    /// <summary>
    /// Horizontal alignment of a table cell's text.
    /// </summary>
    public enum TableAlignment
    {
        TA_LEFT,
        TA_CENTER,
        TA_RIGHT
    }

    /// <summary>
    /// Whether formulas are shown with the values; only kept on the document.
    /// </summary>
    public enum eDisplayOptions
    {
        kValues,
        kFormulas
    }

    /// <summary>
    /// One table cell. A cell never set is empty and centred.
    /// </summary>
    public class TableColumn
    {
        string m_sText = "";
        TableAlignment m_eAlign = TableAlignment.TA_CENTER;

        public string Text
        {
            get { return m_sText; }
            set { m_sText = value; }
        }

        public TableAlignment Align
        {
            get { return m_eAlign; }
            set { m_eAlign = value; }
        }
    }

    /// <summary>
    /// One table row: its cells, left to right.
    /// </summary>
    public class TableRow
    {
        TableColumn[] m_aColumns;

        public TableColumn[] Column
        {
            get { return m_aColumns; }
            set { m_aColumns = value; }
        }
    }

    /// <summary>
    /// A table with a caption, a width in pixels and its rows, top to bottom.
    /// </summary>
    public class DocumentTable
    {
        string m_sName = "";
        int m_nWidth;
        TableRow[] m_aRows;

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public int Width
        {
            get { return m_nWidth; }
            set { m_nWidth = value; }
        }

        public TableRow[] Row
        {
            get { return m_aRows; }
            set { m_aRows = value; }
        }
    }

    /// <summary>
    /// A paragraph of text with its status.
    /// </summary>
    internal sealed class DocumentParagraph
    {
        internal string m_sText;
        internal ParagraphStatus m_eStatus;
    }

    /// <summary>
    /// A titled container (description, chapter, section or subsection) whose items are paragraphs,
    /// tables and sub-containers, in the order they were added.
    /// </summary>
    internal sealed class DocumentPart
    {
        internal string m_sName;
        internal List<object> m_aItems = new List<object>();

        internal DocumentPart(string sName)
        {
            m_sName = sName ?? "";
        }
    }

    /// <summary>
    /// A description chapter, written before the load cases; it can hold tables.
    /// </summary>
    public class DocumentDescription
    {
        internal readonly DocumentPart m_Part;

        internal DocumentDescription(string sName)
        {
            m_Part = new DocumentPart(sName);
        }

        public string Name
        {
            get { return m_Part.m_sName; }
        }

        public void AddTable(DocumentTable table)
        {
            m_Part.m_aItems.Add(table);
        }

        public void AddParagraph(string sText, ParagraphStatus status)
        {
            m_Part.m_aItems.Add(new DocumentParagraph { m_sText = sText ?? "", m_eStatus = status });
        }
    }

    /// <summary>
    /// A chapter of a load case.
    /// </summary>
    public class DocumentChapter
    {
        internal readonly DocumentPart m_Part;

        internal DocumentChapter(string sName)
        {
            m_Part = new DocumentPart(sName);
        }
    }

    /// <summary>
    /// A load case and its chapters.
    /// </summary>
    public class DocumentLoadCase
    {
        internal readonly string m_sName;
        DocumentChapter[] m_aChapters = new DocumentChapter[0];

        internal DocumentLoadCase(string sName)
        {
            m_sName = sName ?? "";
        }

        public DocumentChapter[] Chapter
        {
            get { return m_aChapters; }
            set { m_aChapters = value; }
        }
    }

    /// <summary>
    /// A design report: a title, descriptions and load cases. AddSection goes into the last description
    /// or chapter, AddSubSection into the last section, and AddParagraph into the last container added.
    /// </summary>
    public class DocumentReport
    {
        static readonly string[] s_aGreekNames =
        {
            "alpha", "beta", "gamma", "delta", "epsilon", "zeta", "eta", "theta", "iota", "kappa", "lambda", "mu",
            "nu", "xi", "omicron", "pi", "rho", "sigma", "tau", "upsilon", "phi", "chi", "psi", "omega"
        };
        static readonly Regex s_GreekWord = new Regex(@"\b(?:" + string.Join("|", Array.ConvertAll(s_aGreekNames,
            s => "[" + char.ToUpperInvariant(s[0]) + s[0] + "]" + s.Substring(1))) + @")\b");

        string m_sName = "";
        string m_sSubTitle = "";
        DocumentDescription[] m_aDescriptions;
        List<DocumentLoadCase> m_aLoadCases = new List<DocumentLoadCase>();
        DocumentPart m_TopPart;
        DocumentPart m_SectionPart;
        DocumentPart m_CurrentPart;
        eDisplayOptions m_eDisplayOptions = eDisplayOptions.kValues;

        /// <summary>
        /// Kept only; no formula reaches this document.
        /// </summary>
        public bool m_bSupportMathMl;

        /// <summary>
        /// When set, the HTML and RTF writers show whole words naming a Greek letter as the letter.
        /// </summary>
        public bool m_bMakeGreekSubstitutions;

        public DocumentReport()
        {
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string SubTitle
        {
            get { return m_sSubTitle; }
            set { m_sSubTitle = value; }
        }

        public DocumentDescription[] Description
        {
            get { return m_aDescriptions; }
            set { m_aDescriptions = value; }
        }

        /// <summary>
        /// The load case added last, or null before the first.
        /// </summary>
        public DocumentLoadCase CurrentLoadCase
        {
            get { return m_aLoadCases.Count > 0 ? m_aLoadCases[m_aLoadCases.Count - 1] : null; }
        }

        public eDisplayOptions DisplayOptions
        {
            get { return m_eDisplayOptions; }
            set { m_eDisplayOptions = value; }
        }

        #region Building

        public void AddDescription(string sName)
        {
            DocumentDescription description = new DocumentDescription(sName);
            int nCount = m_aDescriptions == null ? 0 : m_aDescriptions.Length;
            Array.Resize(ref m_aDescriptions, nCount + 1);
            m_aDescriptions[nCount] = description;
            m_TopPart = m_CurrentPart = description.m_Part;
            m_SectionPart = null;
        }

        public void AddLoadCase(string sName)
        {
            m_aLoadCases.Add(new DocumentLoadCase(sName));
        }

        /// <summary>
        /// Adds a chapter to the current load case.
        /// </summary>
        public void AddChapter(string sName)
        {
            DocumentLoadCase loadCase = CurrentLoadCase;
            DocumentChapter chapter = new DocumentChapter(sName);
            DocumentChapter[] aChapters = loadCase.Chapter ?? new DocumentChapter[0];
            Array.Resize(ref aChapters, aChapters.Length + 1);
            aChapters[aChapters.Length - 1] = chapter;
            loadCase.Chapter = aChapters;
            m_TopPart = m_CurrentPart = chapter.m_Part;
            m_SectionPart = null;
        }

        public void AddSection(string sName)
        {
            DocumentPart section = new DocumentPart(sName);
            m_TopPart.m_aItems.Add(section);
            m_SectionPart = m_CurrentPart = section;
        }

        public void AddSubSection(string sName)
        {
            DocumentPart subSection = new DocumentPart(sName);
            (m_SectionPart ?? m_TopPart).m_aItems.Add(subSection);
            m_CurrentPart = subSection;
        }

        public void AddParagraph(string sText)
        {
            AddParagraph(sText, ParagraphStatus.PS_NORMAL);
        }

        public void AddParagraph(string sText, ParagraphStatus status)
        {
            m_CurrentPart.m_aItems.Add(new DocumentParagraph { m_sText = sText ?? "", m_eStatus = status });
        }

        #endregion

        #region Text reports

        /// <summary>
        /// Writes the title and, for each load case, the titles of its chapters and sections with their
        /// highlighted paragraphs.
        /// </summary>
        public void GenerateShortReport(string sPath)
        {
            StringBuilder sb = new StringBuilder();
            WriteTextTitle(sb);
            foreach (DocumentLoadCase loadCase in m_aLoadCases)
            {
                sb.AppendLine().AppendLine(loadCase.m_sName);
                foreach (DocumentChapter chapter in loadCase.Chapter ?? new DocumentChapter[0])
                    WriteTextPart(sb, chapter.m_Part, 1, true);
            }
            File.WriteAllText(sPath, sb.ToString());
        }

        /// <summary>
        /// Writes the title and the last chapter of the current load case (the conclusion).
        /// </summary>
        public void GenerateConclusionReport(string sPath)
        {
            StringBuilder sb = new StringBuilder();
            WriteTextTitle(sb);
            DocumentLoadCase loadCase = CurrentLoadCase;
            if (loadCase != null && loadCase.Chapter != null && loadCase.Chapter.Length > 0)
            {
                sb.AppendLine();
                WriteTextPart(sb, loadCase.Chapter[loadCase.Chapter.Length - 1].m_Part, 0, false);
            }
            File.WriteAllText(sPath, sb.ToString());
        }

        public void GenerateWarningReport(string sPath, string sContent)
        {
            File.WriteAllText(sPath, sContent ?? "");
        }

        void WriteTextTitle(StringBuilder sb)
        {
            sb.AppendLine(m_sName);
            if (!string.IsNullOrEmpty(m_sSubTitle))
                sb.AppendLine(m_sSubTitle);
            sb.AppendLine(new string('=', Math.Max(m_sName?.Length ?? 0, m_sSubTitle?.Length ?? 0)));
        }

        void WriteTextPart(StringBuilder sb, DocumentPart part, int nDepth, bool bHighlightedOnly)
        {
            string sIndent = new string(' ', 2 * nDepth);
            sb.Append(sIndent).AppendLine(part.m_sName);
            foreach (object item in part.m_aItems)
            {
                if (item is DocumentPart subPart)
                    WriteTextPart(sb, subPart, nDepth + 1, bHighlightedOnly);
                else if (item is DocumentParagraph paragraph)
                {
                    if (bHighlightedOnly && paragraph.m_eStatus != ParagraphStatus.PS_HIGHLIGHT)
                        continue;
                    string sText = paragraph.m_eStatus == ParagraphStatus.REPORT_PICTURE
                        ? "[" + paragraph.m_sText + "]" : paragraph.m_sText;
                    if (sText.Length > 0)
                        sb.Append(sIndent).Append("  ");
                    sb.AppendLine(sText);
                }
            }
        }

        #endregion

        #region HTML report

        /// <summary>
        /// Writes the whole report as an HTML file; pictures are linked by their file name.
        /// </summary>
        public void GenerateDetailedReport(string sPath)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<meta charset=\"utf-8\">");
            sb.Append("<title>").Append(Html(m_sName)).AppendLine("</title>");
            sb.AppendLine("<style>");
            sb.AppendLine("body { font-family: Arial, sans-serif; font-size: 10pt; }");
            sb.AppendLine("table { border-collapse: collapse; margin: 6px 0; }");
            sb.AppendLine("td { border: 1px solid #808080; padding: 2px 6px; }");
            sb.AppendLine("tr:first-child td { font-weight: bold; background: #e8e8e8; }");
            sb.AppendLine("caption { font-weight: bold; text-align: left; padding: 4px 0; }");
            sb.AppendLine(".subtitle { font-size: 12pt; font-style: italic; }");
            sb.AppendLine(".highlight { color: #c00000; background: #ffff99; }");
            sb.AppendLine("</style>");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");
            sb.Append("<h1>").Append(Html(m_sName)).AppendLine("</h1>");
            if (!string.IsNullOrEmpty(m_sSubTitle))
                sb.Append("<p class=\"subtitle\">").Append(Html(m_sSubTitle)).AppendLine("</p>");
            foreach (DocumentDescription description in m_aDescriptions ?? new DocumentDescription[0])
                WriteHtmlPart(sb, description.m_Part, 2);
            foreach (DocumentLoadCase loadCase in m_aLoadCases)
            {
                sb.Append("<h2>").Append(Html(loadCase.m_sName)).AppendLine("</h2>");
                foreach (DocumentChapter chapter in loadCase.Chapter ?? new DocumentChapter[0])
                    WriteHtmlPart(sb, chapter.m_Part, 3);
            }
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");
            File.WriteAllText(sPath, sb.ToString());
        }

        void WriteHtmlPart(StringBuilder sb, DocumentPart part, int nLevel)
        {
            int nHeading = Math.Min(nLevel, 6);
            sb.Append("<h").Append(nHeading).Append('>').Append(Html(part.m_sName))
                .Append("</h").Append(nHeading).AppendLine(">");
            foreach (object item in part.m_aItems)
            {
                if (item is DocumentPart subPart)
                    WriteHtmlPart(sb, subPart, nLevel + 1);
                else if (item is DocumentTable table)
                    WriteHtmlTable(sb, table);
                else if (item is DocumentParagraph paragraph)
                {
                    switch (paragraph.m_eStatus)
                    {
                        case ParagraphStatus.PS_HIGHLIGHT:
                            sb.Append("<p><span class=\"highlight\">").Append(Html(paragraph.m_sText)).AppendLine("</span></p>");
                            break;
                        case ParagraphStatus.REPORT_BOLD_FONT:
                            sb.Append("<p><b>").Append(Html(paragraph.m_sText)).AppendLine("</b></p>");
                            break;
                        case ParagraphStatus.REPORT_PICTURE:
                            string sName = WebUtility.HtmlEncode(paragraph.m_sText);
                            sb.Append("<p><img src=\"").Append(sName).Append("\" alt=\"").Append(sName).AppendLine("\"></p>");
                            break;
                        default:
                            sb.Append("<p>").Append(Html(paragraph.m_sText)).AppendLine("</p>");
                            break;
                    }
                }
            }
        }

        void WriteHtmlTable(StringBuilder sb, DocumentTable table)
        {
            sb.Append("<table");
            if (table.Width > 0)
                sb.Append(" style=\"width: ").Append(table.Width).Append("px\"");
            sb.AppendLine(">");
            if (!string.IsNullOrEmpty(table.Name))
                sb.Append("<caption>").Append(Html(table.Name)).AppendLine("</caption>");
            foreach (TableRow row in table.Row ?? new TableRow[0])
            {
                sb.Append("<tr>");
                foreach (TableColumn cell in row?.Column ?? new TableColumn[0])
                {
                    TableAlignment eAlign = cell == null ? TableAlignment.TA_CENTER : cell.Align;
                    string sAlign = eAlign == TableAlignment.TA_LEFT ? "left" : eAlign == TableAlignment.TA_RIGHT ? "right" : "center";
                    sb.Append("<td style=\"text-align: ").Append(sAlign).Append("\">").Append(Html(cell?.Text)).Append("</td>");
                }
                sb.AppendLine("</tr>");
            }
            sb.AppendLine("</table>");
        }

        /// <summary>
        /// The text with Greek substitutions made (when on), escaped for HTML, line breaks kept.
        /// </summary>
        string Html(string sText)
        {
            return WebUtility.HtmlEncode(Greek(sText)).Replace("\r\n", "\n").Replace("\n", "<br>");
        }

        #endregion

        #region RTF report

        /// <summary>
        /// Writes the whole report as an RTF file; pictures are linked by their file name.
        /// </summary>
        public void GenerateDetailedRTFReport(string sPath)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"{\rtf1\ansi\ansicpg1252\deff0\uc1");
            sb.AppendLine(@"{\fonttbl{\f0\fswiss Arial;}}");
            sb.AppendLine(@"{\colortbl;\red192\green0\blue0;\red255\green255\blue153;\red232\green232\blue232;}");
            sb.AppendLine(@"\f0\fs20");
            sb.Append(@"{\pard\sa120\b\fs36 ").Append(Rtf(m_sName)).AppendLine(@"\par}");
            if (!string.IsNullOrEmpty(m_sSubTitle))
                sb.Append(@"{\pard\sa240\i\fs24 ").Append(Rtf(m_sSubTitle)).AppendLine(@"\par}");
            foreach (DocumentDescription description in m_aDescriptions ?? new DocumentDescription[0])
                WriteRtfPart(sb, description.m_Part, 2);
            foreach (DocumentLoadCase loadCase in m_aLoadCases)
            {
                WriteRtfHeading(sb, loadCase.m_sName, 2);
                foreach (DocumentChapter chapter in loadCase.Chapter ?? new DocumentChapter[0])
                    WriteRtfPart(sb, chapter.m_Part, 3);
            }
            sb.AppendLine("}");
            File.WriteAllText(sPath, sb.ToString(), Encoding.ASCII);
        }

        void WriteRtfHeading(StringBuilder sb, string sName, int nLevel)
        {
            int nSize = Math.Max(20, 32 - 2 * nLevel);
            sb.Append(@"{\pard\sb240\sa120\keepn\b\fs").Append(nSize).Append(' ').Append(Rtf(sName)).AppendLine(@"\par}");
        }

        void WriteRtfPart(StringBuilder sb, DocumentPart part, int nLevel)
        {
            WriteRtfHeading(sb, part.m_sName, nLevel);
            foreach (object item in part.m_aItems)
            {
                if (item is DocumentPart subPart)
                    WriteRtfPart(sb, subPart, nLevel + 1);
                else if (item is DocumentTable table)
                    WriteRtfTable(sb, table);
                else if (item is DocumentParagraph paragraph)
                {
                    switch (paragraph.m_eStatus)
                    {
                        case ParagraphStatus.PS_HIGHLIGHT:
                            sb.Append(@"{\pard\sa60\cf1\highlight2 ").Append(Rtf(paragraph.m_sText)).AppendLine(@"\par}");
                            break;
                        case ParagraphStatus.REPORT_BOLD_FONT:
                            sb.Append(@"{\pard\sa60\b ").Append(Rtf(paragraph.m_sText)).AppendLine(@"\par}");
                            break;
                        case ParagraphStatus.REPORT_PICTURE:
                            string sName = RtfEscape(paragraph.m_sText);
                            sb.Append(@"{\pard\sa60{\field{\*\fldinst INCLUDEPICTURE """).Append(sName)
                                .Append(@""" \\d}{\fldrslt ").Append(sName).AppendLine(@"}}\par}");
                            break;
                        default:
                            sb.Append(@"{\pard\sa60 ").Append(Rtf(paragraph.m_sText)).AppendLine(@"\par}");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the table as RTF rows of equal-width cells spanning the table width (pixels taken as
        /// 15 twips; 600 pixels when no width is set).
        /// </summary>
        void WriteRtfTable(StringBuilder sb, DocumentTable table)
        {
            if (!string.IsNullOrEmpty(table.Name))
                sb.Append(@"{\pard\sb120\sa60\keepn\b ").Append(Rtf(table.Name)).AppendLine(@"\par}");
            int nWidth = 15 * (table.Width > 0 ? table.Width : 600);
            bool bFirst = true;
            foreach (TableRow row in table.Row ?? new TableRow[0])
            {
                TableColumn[] aCells = row?.Column;
                if (aCells == null || aCells.Length == 0)
                    continue;
                sb.Append(@"\trowd\trgaph100\trleft0");
                for (int i = 0; i < aCells.Length; i++)
                {
                    sb.Append(@"\clbrdrt\brdrs\brdrw10\clbrdrl\brdrs\brdrw10\clbrdrb\brdrs\brdrw10\clbrdrr\brdrs\brdrw10");
                    if (bFirst)
                        sb.Append(@"\clcbpat3");
                    sb.Append(@"\cellx").Append(nWidth * (i + 1) / aCells.Length);
                }
                sb.AppendLine();
                foreach (TableColumn cell in aCells)
                {
                    TableAlignment eAlign = cell == null ? TableAlignment.TA_CENTER : cell.Align;
                    string sAlign = eAlign == TableAlignment.TA_LEFT ? @"\ql" : eAlign == TableAlignment.TA_RIGHT ? @"\qr" : @"\qc";
                    sb.Append(@"\pard\intbl").Append(sAlign).Append(bFirst ? @"{\b " : "{").Append(Rtf(cell?.Text)).AppendLine(@"}\cell");
                }
                sb.AppendLine(@"\row");
                bFirst = false;
            }
            sb.AppendLine(@"\pard");
        }

        /// <summary>
        /// The text with Greek substitutions made (when on), escaped for RTF.
        /// </summary>
        string Rtf(string sText)
        {
            return RtfEscape(Greek(sText));
        }

        static string RtfEscape(string sText)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in sText ?? "")
            {
                if (c == '\\' || c == '{' || c == '}')
                    sb.Append('\\').Append(c);
                else if (c == '\n')
                    sb.Append(@"\line ");
                else if (c == '\t')
                    sb.Append(@"\tab ");
                else if (c == '\r')
                    continue;
                else if (c > 127)
                    sb.Append(@"\u").Append((short)c).Append('?');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Replaces whole words naming a Greek letter ("alpha" .. "omega", capitalised for the capital
        /// letter) by the letter, when m_bMakeGreekSubstitutions is set.
        /// </summary>
        string Greek(string sText)
        {
            if (string.IsNullOrEmpty(sText) || !m_bMakeGreekSubstitutions)
                return sText ?? "";
            return s_GreekWord.Replace(sText, match =>
            {
                int nIndex = Array.IndexOf(s_aGreekNames, match.Value.ToLowerInvariant());
                // The Greek block has no capital final sigma, and its small final sigma precedes sigma,
                // so letters from sigma on sit one place further.
                int nOffset = nIndex < 17 ? nIndex : nIndex + 1;
                return ((char)((char.IsUpper(match.Value[0]) ? 0x391 : 0x3B1) + nOffset)).ToString();
            });
        }
    }
}
