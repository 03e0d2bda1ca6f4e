// Stand-in for the Syrinx CkEditor control (a CKEditor rich-text box for WebForms), which is not
// served here: a multi-line text box whose Text holds the edited HTML, as its callers read and set it.
using System.Web.UI.WebControls;

namespace Syrinx.Gui.AspNet
{
    public class CkEditor : TextBox
    {
        public CkEditor()
        {
            TextMode = TextBoxMode.MultiLine;
        }
    }
}
