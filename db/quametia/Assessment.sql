-- Assessment (QuameTia.Assessment): the customers assessed at a branch's free exams (the registration's assessment
-- date, course and supervisor), with their names.
create view Assessment_View as
  select c.Customer_ID, c.Customer_FName, c.Customer_LName, c.Customer_NCode, f.FreeExam_Branch_Ref as Branch_ID,
         d.FreeExamDtl_AssessmentDate as Assessment_AssessmentDate, d.FreeExamDtl_Course_Ref as Assessment_Course_Ref,
         d.FreeExamDtl_Supervisor_Ref as Assessment_Supervisor_Ref, j1.Course_Name, j1.Course_LName,
         j2.Customer_FName as Supervisor_FName, j2.Customer_LName as Supervisor_LName
  from Edu_FreeExamDtl d
  join Edu_FreeExam f on f.FreeExam_ID = d.FreeExamDtl_FreeExam_Ref
  join Pub_Customer c on c.Customer_ID = d.FreeExamDtl_Customer_Ref
  left join Edu_Course j1 on j1.Course_ID = d.FreeExamDtl_Course_Ref
  left join Pub_Customer j2 on j2.Customer_ID = d.FreeExamDtl_Supervisor_Ref
  where d.FreeExamDtl_AssessmentDate is not null;

create function SelectAllAssessmentCount(Keyword text = null, Branch_ID bigint = null)
returns integer language sql as $$
  select count(*)::integer from Assessment_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_NCode) like '%' || $1 || '%')
    and ($2 is null or v.Branch_ID = $2) $$;

create function SelectAllAssessment(Keyword text = null, Branch_ID bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Assessment_View language sql as $$
  select * from Assessment_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_NCode) like '%' || $1 || '%')
    and ($2 is null or v.Branch_ID = $2)
  order by v.Assessment_AssessmentDate desc, v.Customer_ID
  offset greatest(coalesce($3, 1) - 1, 0) * coalesce($4, 2147483647) limit $4 $$;
