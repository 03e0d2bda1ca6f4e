-- RegistrationStudent (QuameTia.RegistrationStudent).
create function Portal_SelectAllStudentRegistration(Customer_ID bigint = null, Branch_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Customer_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Department_ID = $3)
    and ($4 is null or v.Term_ID = $4)
  order by v.Registration_ID $$;

create function Portal_SelectStudentRegistration(Registration_ID bigint = null, Customer_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Registration_ID = $1)
    and ($2 is null or v.Customer_ID = $2)
  order by v.Registration_ID $$;

create function Portal_SelectAllStudentRegistrationOnline(Customer_ID bigint = null, Branch_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Customer_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Department_ID = $3)
    and ($4 is null or v.Term_ID = $4)
    and (exists (select 1 from Edu_Class c where c.Class_ID = v.Registration_Class_Ref and coalesce(c.Class_Online, 0) > 0)
      or exists (select 1 from Edu_OnlineClass o where o.OnlineClass_Class_Ref = v.Registration_Class_Ref))
  order by v.Registration_ID $$;

create function Portal_SelectAllStudentClassesWithContent(Customer_ID bigint = null, Branch_ID bigint = null, Department_ID bigint = null, Term_ID bigint = null)
returns setof Edu_Registration_View language sql as $$
  select * from Edu_Registration_View v
  where ($1 is null or v.Customer_ID = $1)
    and ($2 is null or v.Branch_ID = $2)
    and ($3 is null or v.Department_ID = $3)
    and ($4 is null or v.Term_ID = $4)
    and exists (select 1 from Edu_ClassSessions c join Edu_ClassSessionFile f on f.ClassSessionFile_ClassSessions_Ref = c.ClassSessions_ID
                where c.ClassSessions_Class_Ref = v.Registration_Class_Ref and f.ClassSessionFile_Active)
  order by v.Registration_ID $$;
