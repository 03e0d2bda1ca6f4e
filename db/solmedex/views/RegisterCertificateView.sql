-- The certificates issued for registrations, with the student, term and level (the public certificate check).
create view RegisterCertificateView as
  select cr.CertificateRegRel_ID, cr.RegisterCode, cr.SchoolID, cr.CertificateRegRel_Number,
    cr.CertificateRegRel_FileName, cr.CertificateRegRel_Delivery, cr.CertificateRegRel_DeliveryDate,
    cr.CertificateRegRel_IssueDate, cr.CertificateRegRel_Description, ce.Certificate_FName, ce.Certificate_LName,
    r.CertificateCount, r.TotalScore, s.NCode, t.TermName, l.LevelName
  from CertificateRegRel cr
  left join Certificate ce on ce.Certificate_ID = cr.CertificateRegRel_Certificate_Ref
  left join Registration r on r.RegisterCode = cr.RegisterCode and r.SchoolID = cr.SchoolID
  left join Students s on s.StdCode = r.StdCode and s.GroupID = r.GroupID and s.SchoolID = r.SchoolID
  left join Classes c on c.ClassCode = r.ClassCode and c.SchoolID = r.SchoolID
  left join Terms t on t.TermCode = coalesce(r.TermCode, c.TermCode) and t.SchoolID = cr.SchoolID
  left join Levels l on l.LevelID = c.LevelCode and l.SchoolID = cr.SchoolID;
