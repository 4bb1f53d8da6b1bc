// Stand-in for Microsoft's ReportViewer WebForms control: LocalReport, ReportDataSource and ReportParameter,
// with only the members this project calls (ReportEmbeddedResource, DataSources.Clear/Add, SetParameters,
// Refresh). The names/values are kept internal for the stand-in's own HTML renderer (RdlcRenderer).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>A report processed locally from an .rdlc definition embedded in an assembly.</summary>
    public sealed class LocalReport
    {
        private string reportEmbeddedResource;
        private readonly ReportDataSourceCollection dataSources;
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public LocalReport()
        {
            dataSources = new ReportDataSourceCollection(this);
        }

        /// <summary>Manifest resource name of the .rdlc, e.g. "AutoScaleWeb.Report.awsErrorLog.rdlc".</summary>
        public string ReportEmbeddedResource
        {
            get { return reportEmbeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                reportEmbeddedResource = value;
                CallerAssembly = Assembly.GetCallingAssembly();   // the real control looks here first, too
                Changed = true;
            }
        }

        public ReportDataSourceCollection DataSources { get { return dataSources; } }

        /// <summary>Sets (or replaces) one parameter value.</summary>
        public void SetParameters(ReportParameter parameter)
        {
            if (parameter == null) return;
            parameters.RemoveAll(p => string.Equals(p.Name, parameter.Name, System.StringComparison.OrdinalIgnoreCase));
            parameters.Add(parameter);
            Changed = true;
        }

        /// <summary>Marks the report to be drawn again with the current definition, data and parameters.</summary>
        public void Refresh()
        {
            Changed = true;
        }

        internal Assembly CallerAssembly { get; private set; }
        internal IList<ReportParameter> Parameters { get { return parameters; } }
        internal bool Changed { get; set; }
    }

    /// <summary>The data sources of a local report (Add and Clear are what the project uses).</summary>
    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
        private readonly LocalReport owner;

        internal ReportDataSourceCollection(LocalReport owner) { this.owner = owner; }

        protected override void InsertItem(int index, ReportDataSource item) { base.InsertItem(index, item); owner.Changed = true; }
        protected override void SetItem(int index, ReportDataSource item) { base.SetItem(index, item); owner.Changed = true; }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner.Changed = true; }
        protected override void ClearItems() { base.ClearItems(); owner.Changed = true; }
    }

    /// <summary>A DataTable bound to the .rdlc data set of the same name.</summary>
    public sealed class ReportDataSource
    {
        public ReportDataSource(string name, DataTable dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        internal string Name { get; private set; }
        internal DataTable Value { get; private set; }
    }

    /// <summary>A single-valued report parameter.</summary>
    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        internal string Name { get; private set; }
        internal string Value { get; private set; }
    }
}
