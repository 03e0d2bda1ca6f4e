/*
 * Two containers that both carry a certificate list, one paired with reports and one with
 * certificate requests; constructors give every list a fresh empty instance, so items added to one
 * model do not appear in another.
 */
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Models.Branch
{
    public class CertificateModel
    {
        public CertificateModel()
        {
            CertificateList = new List<Edu_Certificate>();
            ReportList = new List<Pub_Report>();
        }

        public List<Edu_Certificate> CertificateList { get; set; }
        public List<Pub_Report> ReportList { get; set; }
    }

    public class CertificateRequestModel
    {
        public CertificateRequestModel()
        {
            CertificateList = new List<Edu_Certificate>();
            RequestList = new List<Edu_CertificateRequest>();
        }

        public List<Edu_Certificate> CertificateList { get; set; }
        public List<Edu_CertificateRequest> RequestList { get; set; }
    }
}
