-- ClassPoll (QuameTia.ClassPoll).
create function Portal_SelectStudentClassPolls(Customer_ID bigint = null, Branch_ID bigint = null, Class_ID bigint = null, ForceRegister boolean = null,
  ForceReportCard boolean = null, IsAnwsered boolean = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Customer_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Class_ID = $3)
  order by v.Registration_ID $$;
