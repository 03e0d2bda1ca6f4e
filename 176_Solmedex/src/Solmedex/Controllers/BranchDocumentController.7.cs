using QuameTia;
using System.Web.Mvc;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Web.Security;
using System.Xml.Serialization;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RaltaNia;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
    }
}
