// Stand-in for Microsoft's ReportViewer WebForms control: the plain HTML renderer of a local .rdlc report,
// rendering only what this project uses. It reads the embedded .rdlc named by ReportEmbeddedResource and
// writes, in page order, its text boxes as text and its tables (Tablix, or RDL 2005 Table) as HTML tables
// whose detail rows repeat over the DataTable supplied for the table's data set. Expressions understood:
// literals, Fields!X.Value, Parameters!X.Value, Globals!X, "text" & ... concatenation, Sum/Count/First/Last/
// Min/Max/Avg(Fields!X.Value) and CountRows(); anything else is shown as written. Declared parameters that
// no expression shows are listed as "prompt: value" above the report.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>
    /// Renders a local report as HTML text. It loads the embedded .rdlc and first lists each
    /// declared parameter that has a value set but that no expression mentions. It then writes the
    /// page header, body and page footer items, each section ordered by summed Top offset: text
    /// boxes become divs and tables become HTML tables whose detail rows repeat over the supplied
    /// DataTable. Context holds the report, the field-to-column maps of each data set and the
    /// report name, and evaluates a small set of expressions.
    /// </summary>
    internal static class RdlcRenderer
    {
        private static readonly string[] ItemNames = { "Textbox", "Tablix", "Table" };
        private static readonly Regex Aggregate = new Regex(@"^(Sum|Count|First|Last|Min|Max|Avg|CountDistinct)\s*\(\s*Fields!(\w+)\.Value\s*(?:,\s*""([^""]*)""\s*)?\)$", RegexOptions.IgnoreCase);
        private static readonly Regex AggregateAnywhere = new Regex(@"\b(Sum|Count|First|Last|Min|Max|Avg|CountDistinct)\s*\([^()]*\)", RegexOptions.IgnoreCase);

        public static string Render(LocalReport report)
        {
            if (string.IsNullOrEmpty(report.ReportEmbeddedResource)) return "";
            XDocument doc = Load(report);
            var ctx = new Context(report, doc);
            var html = new StringBuilder();

            // Declared parameters that are set but that no expression of the layout shows.
            string all = doc.ToString();
            foreach (XElement p in doc.Descendants().Where(e => e.Name.LocalName == "ReportParameter"))
            {
                string name = (string)p.Attribute("Name");
                ReportParameter set = report.Parameters.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (set == null || all.IndexOf("Parameters!" + name + ".", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                string prompt = Child(p, "Prompt") ?? name;
                html.Append("<div class=\"rv-param\">").Append(Encode(prompt)).Append(": ").Append(Encode(set.Value)).Append("</div>\n");
            }

            // Report items outside tables: page header first, then body, then page footer; each by its Top.
            var items = doc.Descendants()
                .Where(e => ItemNames.Contains(e.Name.LocalName) && !e.Ancestors().Any(a => a.Name.LocalName == "Tablix" || a.Name.LocalName == "Table"))
                .OrderBy(e => e.Ancestors().Any(a => a.Name.LocalName == "PageHeader") ? 0 : e.Ancestors().Any(a => a.Name.LocalName == "PageFooter") ? 2 : 1)
                .ThenBy(Top)
                .ToList();
            foreach (XElement item in items)
            {
                if (item.Name.LocalName == "Textbox")
                {
                    string text = ctx.Text(TextboxValue(item), TextboxFormat(item), null, null);
                    if (text.Length > 0) html.Append("<div class=\"rv-text\">").Append(Encode(text)).Append("</div>\n");
                }
                else
                {
                    RenderTable(item, ctx, html);
                }
            }
            return html.ToString();
        }

        private static void RenderTable(XElement table, Context ctx, StringBuilder html)
        {
            string dataSetName = Child(table, "DataSetName");
            DataTable data = dataSetName == null ? null : ctx.Data(dataSetName);   // throws when not supplied
            html.Append("<table class=\"rv-table\" border=\"1\" cellspacing=\"0\" cellpadding=\"3\">\n");
            bool seenDetail = false;
            foreach (XElement row in table.Descendants().Where(e => e.Name.LocalName == "TablixRow" || e.Name.LocalName == "TableRow"))
            {
                var cells = row.Descendants().Where(e => e.Name.LocalName == "TablixCell" || e.Name.LocalName == "TableCell")
                    .Select(c => new
                    {
                        Box = c.Descendants().FirstOrDefault(e => e.Name.LocalName == "Textbox"),
                        Span = c.Descendants().FirstOrDefault(e => e.Name.LocalName == "ColSpan")
                    })
                    .Where(c => c.Box != null)
                    .ToList();
                // Every table row, header and footer included, is written once or once per data
                // row; grouping, sorting and filters of the .rdlc are not applied here, unlike
                // ReportViewer, which applies them.
                bool detail = cells.Any(c => AggregateAnywhere.Replace(TextboxValue(c.Box), "").Contains("Fields!"));
                string tag = !detail && !seenDetail ? "th" : "td";
                IEnumerable<DataRow> rows = detail ? (data == null ? new DataRow[0] : data.Rows.Cast<DataRow>()) : new DataRow[] { null };
                foreach (DataRow dataRow in rows)
                {
                    html.Append("<tr>");
                    foreach (var cell in cells)
                    {
                        // Cell sizes, fonts, colours and borders of the .rdlc are not carried over
                        // in this stub, unlike ReportViewer, which renders the report's own
                        // styles.
                        html.Append('<').Append(tag);
                        if (cell.Span != null && cell.Span.Value != "1") html.Append(" colspan=\"").Append(Encode(cell.Span.Value)).Append('"');
                        html.Append('>').Append(Encode(ctx.Text(TextboxValue(cell.Box), TextboxFormat(cell.Box), dataSetName, dataRow)));
                        html.Append("</").Append(tag).Append('>');
                    }
                    html.Append("</tr>\n");
                }
                if (detail) seenDetail = true;
            }
            html.Append("</table>\n");
            string noRows = Child(table, "NoRowsMessage");
            if (noRows != null && (data == null || data.Rows.Count == 0))
                html.Append("<div class=\"rv-norows\">").Append(Encode(ctx.Text(noRows, null, dataSetName, null))).Append("</div>\n");
        }

        private static XDocument Load(LocalReport report)
        {
            string name = report.ReportEmbeddedResource;
            var assemblies = new List<Assembly>();
            if (report.CallerAssembly != null) assemblies.Add(report.CallerAssembly);
            try { assemblies.Add(Assembly.Load("AutoScaleWeb")); } catch (Exception) { }
            assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly asm in assemblies.Distinct())
            {
                if (asm.IsDynamic) continue;
                string found;
                try { found = asm.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
                catch (Exception) { continue; }
                if (found == null) continue;
                using (Stream s = asm.GetManifestResourceStream(found))
                    return XDocument.Load(s);
            }
            throw new FileNotFoundException("The report definition '" + name + "' is not an embedded resource of any loaded assembly.");
        }

        // The value expression of a text box: its text runs (RDL 2008+) or its own Value (RDL 2005).
        private static string TextboxValue(XElement box)
        {
            var paragraphs = box.Descendants().Where(e => e.Name.LocalName == "Paragraph").ToList();
            if (paragraphs.Count == 0) return Child(box, "Value") ?? "";
            if (paragraphs.Count == 1)
            {
                var runs = paragraphs[0].Descendants().Where(e => e.Name.LocalName == "Value").Select(v => v.Value).ToList();
                if (runs.Count == 1) return runs[0];   // keep a single run as an expression (for Format)
            }
            // Several runs/paragraphs: join them as one concatenation expression.
            var parts = paragraphs.Select(p => string.Join(" & ", p.Descendants().Where(e => e.Name.LocalName == "Value").Select(v => AsTerm(v.Value))));
            return "=" + string.Join(" & vbCrLf & ", parts.Where(x => x.Length > 0));
        }

        private static string AsTerm(string value)
        {
            return value.StartsWith("=") ? value.Substring(1) : "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        private static string TextboxFormat(XElement box)
        {
            XElement format = box.Descendants().FirstOrDefault(e => e.Name.LocalName == "Format");
            return format == null || format.Value.StartsWith("=") ? null : format.Value;
        }

        private static string Child(XElement e, string localName)
        {
            XElement c = e.Elements().FirstOrDefault(x => x.Name.LocalName == localName);
            return c == null ? null : c.Value;
        }

        // Distance from the top of its section, in points (sum of Top of the item and its enclosing items).
        private static double Top(XElement item)
        {
            double top = 0;
            foreach (XElement e in new[] { item }.Concat(item.Ancestors()))
            {
                string t = Child(e, "Top");
                if (t == null) continue;
                Match m = Regex.Match(t.Trim(), @"^([\d.]+)\s*(cm|mm|in|pt|pc)?$");
                if (!m.Success) continue;
                double v = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                switch (m.Groups[2].Value)
                {
                    case "cm": v *= 28.35; break;
                    case "mm": v *= 2.835; break;
                    case "in": v *= 72; break;
                    case "pc": v *= 12; break;
                }
                top += v;
            }
            return top;
        }

        private static string Encode(string s)
        {
            return HttpUtility.HtmlEncode(s ?? "").Replace("\r\n", "\n").Replace("\n", "<br/>");
        }

        private sealed class Context
        {
            private readonly LocalReport report;
            private readonly Dictionary<string, Dictionary<string, string>> fieldMaps = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            private readonly string reportName;

            public Context(LocalReport report, XDocument doc)
            {
                this.report = report;
                reportName = Path.GetFileNameWithoutExtension(report.ReportEmbeddedResource);
                foreach (XElement ds in doc.Descendants().Where(e => e.Name.LocalName == "DataSet"))
                {
                    var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (XElement f in ds.Descendants().Where(e => e.Name.LocalName == "Field"))
                        map[(string)f.Attribute("Name") ?? ""] = Child(f, "DataField") ?? (string)f.Attribute("Name");
                    fieldMaps[(string)ds.Attribute("Name") ?? ""] = map;
                }
            }

            public DataTable Data(string dataSetName)
            {
                ReportDataSource source = report.DataSources.FirstOrDefault(d => string.Equals(d.Name, dataSetName, StringComparison.OrdinalIgnoreCase));
                if (source == null)
                    throw new InvalidOperationException("A data source instance has not been supplied for the data source '" + dataSetName + "'.");
                return source.Value;
            }

            // Evaluates a text box value and applies its Format when the result is a single formattable value.
            // dataSetName is the table's data set, or null outside tables (then the only data set, if just one).
            public string Text(string value, string format, string dataSetName, DataRow row)
            {
                if (dataSetName == null && fieldMaps.Count == 1) dataSetName = fieldMaps.Keys.First();
                object result = Evaluate(value ?? "", dataSetName, row);
                if (result == null || result is DBNull) return "";
                var formattable = result as IFormattable;
                return format != null && formattable != null ? formattable.ToString(format, CultureInfo.CurrentCulture) : Convert.ToString(result, CultureInfo.CurrentCulture);
            }

            private object Evaluate(string value, string dataSetName, DataRow row)
            {
                if (!value.StartsWith("=")) return value;
                List<string> terms = SplitConcatenation(value.Substring(1));
                if (terms.Count == 1) return Term(terms[0], dataSetName, row);
                var sb = new StringBuilder();
                foreach (string t in terms) sb.Append(Convert.ToString(Term(t, dataSetName, row), CultureInfo.CurrentCulture));
                return sb.ToString();
            }

            private object Term(string term, string dataSetName, DataRow row)
            {
                Match m;
                DataTable table = dataSetName == null ? null : DataOrNull(dataSetName);
                if (term.Length >= 2 && term.StartsWith("\"") && term.EndsWith("\"")) return term.Substring(1, term.Length - 2).Replace("\"\"", "\"");
                if (term.Equals("vbCrLf", StringComparison.OrdinalIgnoreCase) || term == "Environment.NewLine") return "\n";
                if ((m = Regex.Match(term, @"^Parameters!(\w+)\.Value$", RegexOptions.IgnoreCase)).Success)
                {
                    ReportParameter p = report.Parameters.FirstOrDefault(x => string.Equals(x.Name, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                    return p == null ? "" : p.Value;
                }
                if ((m = Regex.Match(term, @"^Fields!(\w+)\.Value$", RegexOptions.IgnoreCase)).Success)
                    return Field(dataSetName, row ?? (table != null && table.Rows.Count > 0 ? table.Rows[0] : null), m.Groups[1].Value);
                if ((m = Regex.Match(term, @"^Globals!(\w+)$", RegexOptions.IgnoreCase)).Success)
                {
                    switch (m.Groups[1].Value.ToLowerInvariant())
                    {
                        // Page globals give 1 in this stub, unlike ReportViewer, which paginates
                        // and gives the real page numbers and counts.
                        case "pagenumber": case "totalpages": case "overallpagenumber": case "overalltotalpages": return 1;
                        case "executiontime": return DateTime.Now;
                        case "reportname": return reportName;
                    }
                }
                if (Regex.IsMatch(term, @"^CountRows\s*\(\s*(""[^""]*"")?\s*\)$", RegexOptions.IgnoreCase))
                    return table == null ? 0 : table.Rows.Count;
                if ((m = Aggregate.Match(term)).Success)
                {
                    string scope = m.Groups[3].Value.Length > 0 && DataOrNull(m.Groups[3].Value) != null ? m.Groups[3].Value : dataSetName;
                    DataTable t = scope == null ? null : DataOrNull(scope);
                    var values = t == null ? new List<object>() : t.Rows.Cast<DataRow>().Select(r => Field(scope, r, m.Groups[2].Value)).Where(v => v != null && !(v is DBNull)).ToList();
                    switch (m.Groups[1].Value.ToLowerInvariant())
                    {
                        case "count": return values.Count;
                        case "countdistinct": return values.Distinct().Count();
                        case "first": return values.FirstOrDefault();
                        case "last": return values.LastOrDefault();
                        case "min": return values.Count == 0 ? null : values.Min();
                        case "max": return values.Count == 0 ? null : values.Max();
                        case "sum": return values.Sum(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                        case "avg": return values.Count == 0 ? (object)null : values.Average(v => Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                    }
                }
                // An expression outside the handful matched above comes back as its own text with
                // a leading "=", unlike ReportViewer, which compiles and evaluates the full Visual
                // Basic expression.
                return "=" + term;   // not understood: shown as written
            }

            private DataTable DataOrNull(string dataSetName)
            {
                ReportDataSource source = report.DataSources.FirstOrDefault(d => string.Equals(d.Name, dataSetName, StringComparison.OrdinalIgnoreCase));
                return source == null ? null : source.Value;
            }

            // Fields!X.Value: X is the rdlc field name; its DataField names the DataTable column.
            private object Field(string dataSetName, DataRow row, string fieldName)
            {
                string column = fieldName;
                Dictionary<string, string> map;
                if (dataSetName != null && fieldMaps.TryGetValue(dataSetName, out map) && map.ContainsKey(fieldName)) column = map[fieldName];
                return row != null && row.Table.Columns.Contains(column) ? row[column] : null;
            }

            // Splits an expression on '&' outside string literals and parentheses.
            private static List<string> SplitConcatenation(string expr)
            {
                var terms = new List<string>();
                int depth = 0, start = 0;
                bool quoted = false;
                for (int i = 0; i < expr.Length; i++)
                {
                    char c = expr[i];
                    if (c == '"') quoted = !quoted;
                    else if (!quoted && c == '(') depth++;
                    else if (!quoted && c == ')') depth--;
                    else if (!quoted && depth == 0 && c == '&')
                    {
                        terms.Add(expr.Substring(start, i - start).Trim());
                        start = i + 1;
                    }
                }
                terms.Add(expr.Substring(start).Trim());
                return terms;
            }
        }
    }
}
