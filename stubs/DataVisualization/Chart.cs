// Stand-in for the framework's chart control (System.Web.DataVisualization, System.Web.UI.DataVisualization.Charting),
// which Mono does not ship: only the members pages 111 (Scores) and 112 (PrintCardEn) call. A plain one: it draws no
// chart; bound to data, it shows a table of each row's X value and each series' Y value.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace System.Web.UI.DataVisualization.Charting
{
    public class Series
    {
        public string Name { get; set; }
        public string XValueMember { get; set; }
        public string YValueMembers { get; set; }
    }

    public class SeriesCollection : List<Series>
    {
        public Series this[string name] => this.First(s => s.Name == name);
    }

    [ParseChildren(true), PersistChildren(false)]
    public class Chart : WebControl
    {
        readonly SeriesCollection series = new SeriesCollection();
        readonly List<object[]> rows = new List<object[]>();

        [PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SeriesCollection Series => series;

        public object DataSource { get; set; }

        public override void DataBind()
        {
            rows.Clear();
            if (DataSource is IEnumerable items)
                foreach (object item in items)
                    rows.Add(new[] { Value(item, series.FirstOrDefault()?.XValueMember) }
                        .Concat(series.Select(s => Value(item, s.YValueMembers))).ToArray());
        }

        static object Value(object item, string member) => string.IsNullOrEmpty(member) ? null : DataBinder.GetPropertyValue(item, member);

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Table;

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<tr><th></th>" + string.Concat(series.Select(s => "<th>" + HttpUtility.HtmlEncode(s.Name) + "</th>")) + "</tr>");
            foreach (var row in rows)
                writer.Write("<tr>" + string.Concat(row.Select(v => "<td>" + HttpUtility.HtmlEncode(Convert.ToString(v)) + "</td>")) + "</tr>");
        }
    }
}
