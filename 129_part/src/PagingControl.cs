using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Pelrolor
{
    /// <summary>
    /// The pager the report pages declare as Paging1. After binding a page of rows the page sets
    /// PageSize, TotalRecord and the one-based CurrentPage and calls DataLoad; the pager then shows
    /// links to the first and last pages and to those near the current one. A click raises Click
    /// with the page number as CommandArgument (in markup: OnClick="Paging_Click").
    /// </summary>
    public class PagingControl : UserControl
    {
        // Pages linked on each side of the current one.
        private const int Near = 5;

        public event CommandEventHandler Click;

        public int PageSize
        {
            get { return Convert.ToInt32(ViewState["PageSize"] ?? 20); }
            set { ViewState["PageSize"] = value; }
        }

        public int TotalRecord
        {
            get { return Convert.ToInt32(ViewState["TotalRecord"] ?? 0); }
            set { ViewState["TotalRecord"] = value; }
        }

        public int CurrentPage
        {
            get { return Convert.ToInt32(ViewState["CurrentPage"] ?? 1); }
            set { ViewState["CurrentPage"] = value; }
        }

        /// <summary>
        /// Rebuilds the links from the current values; the values stay in view state, so the same
        /// links come back on a postback and their clicks reach Click.
        /// </summary>
        public void DataLoad()
        {
            ChildControlsCreated = false;
            EnsureChildControls();
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            // 45 records at 20 a page make 3 pages; a single page needs no pager.
            int pageCount = PageSize > 0 ? (TotalRecord + PageSize - 1) / PageSize : 0;
            if (pageCount < 2)
                return;
            int current = Math.Max(1, Math.Min(CurrentPage, pageCount));
            int previous = 0;
            for (int page = 1; page <= pageCount; page++)
            {
                if (page != 1 && page != pageCount && Math.Abs(page - current) > Near)
                    continue;
                if (page > previous + 1)
                    Controls.Add(new LiteralControl("<span>...</span>"));
                if (page == current)
                {
                    Controls.Add(new LiteralControl("<span class=\"current\">" + page + "</span>"));
                }
                else
                {
                    LinkButton link = new LinkButton();
                    link.ID = "page" + page;
                    link.Text = page.ToString();
                    link.CommandName = "Page";
                    link.CommandArgument = page.ToString();
                    link.CausesValidation = false;
                    link.Command += (sender, e) => { if (Click != null) Click(this, e); };
                    Controls.Add(link);
                }
                previous = page;
            }
        }
    }
}
