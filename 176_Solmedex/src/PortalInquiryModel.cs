/*
 * Two result lists, certificate issues and registrations, which the constructor creates at once so
 * callers can add to them without null checks.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalInquiryModel
{
    public PortalInquiryModel()
    {
        // The certificate and registration lists start empty.
        CertificateList = new List<Edu_CertificateIssue>();
        RegistrationList = new List<Registration>();
    }

    public List<Edu_CertificateIssue> CertificateList { get; set; }
    public List<Registration> RegistrationList { get; set; }
}
