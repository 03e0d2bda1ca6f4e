// Stand-in for Stimulsoft Reports (StiReport and its dictionary), which is not served here: a plain
// report object that keeps its template file, its registered data and its variables, so that the
// report actions run; it lays nothing out.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;

namespace Stimulsoft.Report
{
    public enum StiPageOrientation { Portrait, Landscape }

    public class StiPage
    {
        public PaperKind PaperSize { get; set; } = PaperKind.A4;
        public StiPageOrientation Orientation { get; set; } = StiPageOrientation.Portrait;
    }

    public class StiReport
    {
        public string ReportFile { get; private set; }
        public string Template { get; private set; } = "";
        public StiDictionary Dictionary { get; } = new StiDictionary();
        public List<StiPage> Pages { get; } = new List<StiPage> { new StiPage() };
        public bool IsRendered { get; private set; }

        /// <summary>Takes the template file, if it is there.</summary>
        public void Load(string path)
        {
            ReportFile = path;
            if (File.Exists(path))
                Template = File.ReadAllText(path);
        }

        /// <summary>
        /// Stimulsoft saves the report as it currently stands; this stub writes back the text Load
        /// read, which is an empty file when Load found none, and ignores any data or variables set
        /// since.
        /// </summary>
        public void Save(string path)
        {
            File.WriteAllText(path, Template);
        }

        public void RegData(string name, object data)
        {
            Dictionary.Data[name] = data;
        }

        /// <summary>
        /// Stimulsoft's Render lays out the report's pages; this stub lays out nothing and only
        /// sets IsRendered.
        /// </summary>
        public void Render()
        {
            IsRendered = true;
        }
    }
}

namespace Stimulsoft.Report.Components
{
    public class StiExpression
    {
        public string Value { get; set; }
    }
}

namespace Stimulsoft.Report.Dictionary
{
    public class StiVariable : StiExpression
    {
        public string Name { get; set; }
        public object ValueObject { get; set; }
    }

    public class StiDataSource
    {
        public string Name { get; set; }
        public object Data { get; set; }

        /// <summary>Rows of a DataTable, of all tables of a DataSet, or items of a list.</summary>
        public int Count
        {
            get
            {
                if (Data is DataTable) return ((DataTable)Data).Rows.Count;
                int count = 0;
                if (Data is DataSet) foreach (DataTable table in ((DataSet)Data).Tables) count += table.Rows.Count;
                else if (Data is ICollection) count = ((ICollection)Data).Count;
                return count;
            }
        }
    }

    public class StiDataRelation
    {
        public StiDataRelation(string nameInSource, string name, string alias, StiDataSource parentSource, StiDataSource childSource, string[] parentColumns, string[] childColumns)
        {
            NameInSource = nameInSource; Name = name; Alias = alias;
            ParentSource = parentSource; ChildSource = childSource;
            ParentColumns = parentColumns; ChildColumns = childColumns;
        }
        public string NameInSource { get; }
        public string Name { get; }
        public string Alias { get; }
        public StiDataSource ParentSource { get; }
        public StiDataSource ChildSource { get; }
        public string[] ParentColumns { get; }
        public string[] ChildColumns { get; }
    }

    public class StiDataSourcesCollection : List<StiDataSource>
    {
        public StiDataSource this[string name] { get { return Find(s => s.Name == name); } }
    }

    public class StiVariablesCollection : List<StiVariable>
    {
        /// <summary>A variable the template would declare is made when first named.</summary>
        public StiVariable this[string name]
        {
            get
            {
                StiVariable variable = Find(v => v.Name == name);
                if (variable == null) Add(variable = new StiVariable { Name = name });
                return variable;
            }
        }

        public bool Contains(string name)
        {
            return Exists(v => v.Name == name);
        }
    }

    public class StiDictionary
    {
        internal Dictionary<string, object> Data = new Dictionary<string, object>();
        public List<object> Databases { get; } = new List<object>();
        public StiDataSourcesCollection DataSources { get; } = new StiDataSourcesCollection();
        public StiVariablesCollection Variables { get; } = new StiVariablesCollection();
        public List<StiDataRelation> Relations { get; } = new List<StiDataRelation>();

        /// <summary>Makes a data source of each piece of data the report registered.</summary>
        public void Synchronize()
        {
            foreach (KeyValuePair<string, object> data in Data)
                if (DataSources[data.Key] == null)
                    DataSources.Add(new StiDataSource { Name = data.Key, Data = data.Value });
        }

        /// <summary>Keeps the relation (the flag changes nothing here).</summary>
        public void RegRelation(StiDataRelation relation, bool flag = true)
        {
            Relations.Add(relation);
        }
    }
}
