// Stand-in for Stimulsoft Reports: namespaces of the library that the code names in using lines
// only; nothing in them is used.
namespace Stimulsoft.Base { }
namespace Stimulsoft.Base.Drawing { }
namespace Stimulsoft.Base.Helpers { }
namespace Stimulsoft.Base.Serializing { }
namespace Stimulsoft.Controls { }
namespace Stimulsoft.Report.Components.TextFormats { }
namespace Stimulsoft.Report.Dashboard { }
namespace Stimulsoft.Report.Design { }
namespace Stimulsoft.Report.Helpers { }
namespace Stimulsoft.Report.Viewer { }
namespace Stimulsoft.Report.Web { }
