-- TeacherClassSessionsSalary (QuameTia.TeacherClassSessionsSalary).
-- The classes a teacher teaches (Edu_ClassTeacherRel) in the company, with their sessions: all, held (status 1) in the
-- date range and ever, those already counted in a teacher work (cleared) and what was paid for them, and the class's
-- registrations. With a date range only classes with sessions held in it are listed.
create function SelectAllTeacherClassSessionsSalary(Company_ID bigint = null, Branch_ID bigint = null, Customer_ID bigint = null, Department_ID bigint = null,
  Term_ID bigint = null, FromDate timestamp = null, ToDate timestamp = null)
returns table (Class_ID bigint, Class_Term_Ref bigint, Class_Department_Ref bigint, Class_Course_Ref bigint, Class_ClassType_Ref bigint,
  Class_Property text, Class_Title text, Class_BeginDate timestamp, Class_MidTermDate timestamp, Class_EndDate timestamp,
  Class_ExamDate timestamp, Class_Sex integer, Class_Capacity integer, Class_SessionCount integer, Class_Duration integer,
  Class_Description text, Class_EduDescription text, Class_Salary numeric, Class_SessionSalary numeric, Class_Closed boolean,
  Class_RollPrintCount integer, Class_AllowedAbsentCount integer, Class_StudentShow boolean, Class_GuestShow boolean,
  Class_ForceSalary numeric, ClassTeacherRel_ID bigint, ClassTeacherRel_Class_Ref bigint, ClassTeacherRel_Teacher_Ref bigint,
  ClassTeacherRel_Payment numeric, ClassTeacherRel_PaymentType integer, ClassTeacherRel_MainTeacher boolean,
  ClassTeacherRel_PaymentPercent real, Course_Name text, Course_LName text, Term_Name text, Term_LName text, ClassType_Name text,
  Branch_Name text, Branch_LName text, AllSession integer, RegisteredStudentsCount integer, SessionHeld integer,
  AllSessionHeld integer, SessionCleared bigint, SessionClearedPrice numeric, RegistrationPrice numeric)
language sql as $$
  select * from (
    select c.Class_ID, c.Class_Term_Ref, c.Class_Department_Ref, c.Class_Course_Ref, c.Class_ClassType_Ref, c.Class_Property, c.Class_Title,
      c.Class_BeginDate, c.Class_MidTermDate, c.Class_EndDate, c.Class_ExamDate, c.Class_Sex, c.Class_Capacity, c.Class_SessionCount,
      c.Class_Duration, c.Class_Description, c.Class_EduDescription, c.Class_Salary, c.Class_SessionSalary, c.Class_Closed,
      c.Class_RollPrintCount, c.Class_AllowedAbsentCount, c.Class_StudentShow, c.Class_GuestShow, c.Class_ForceSalary,
      t.ClassTeacherRel_ID, t.ClassTeacherRel_Class_Ref, t.ClassTeacherRel_Teacher_Ref, t.ClassTeacherRel_Payment,
      t.ClassTeacherRel_PaymentType, t.ClassTeacherRel_MainTeacher, null::real,
      co.Course_Name, co.Course_LName, te.Term_Name, te.Term_LName, ct.ClassType_Name, b.Branch_Name, b.Branch_LName,
      (select count(*) from Edu_ClassSessions s where s.ClassSessions_Class_Ref = c.Class_ID)::integer,
      (select count(*) from Edu_Registration r where r.Registration_Class_Ref = c.Class_ID and r.Registration_Canceled is not true)::integer,
      (select count(*) from Edu_ClassSessions s where s.ClassSessions_Class_Ref = c.Class_ID and s.ClassSessions_Status = 1
         and ($6 is null or s.ClassSessions_Date >= $6) and ($7 is null or s.ClassSessions_Date <= $7))::integer as SessionHeld,
      (select count(*) from Edu_ClassSessions s where s.ClassSessions_Class_Ref = c.Class_ID and s.ClassSessions_Status = 1)::integer,
      (select count(*) from Pay_TeacherWorkClassSessionRel x join Pay_TeacherWork w on w.TeacherWork_ID = x.TeacherWorkClassSessionRel_TeacherWork_Ref
         where w.TeacherWork_Teacher_Ref = t.ClassTeacherRel_Teacher_Ref and w.TeacherWork_Class_Ref = c.Class_ID),
      (select coalesce(sum(w.TeacherWork_PayPrice), 0) from Pay_TeacherWork w
         where w.TeacherWork_Teacher_Ref = t.ClassTeacherRel_Teacher_Ref and w.TeacherWork_Class_Ref = c.Class_ID),
      (select coalesce(sum(r.Registration_Salary), 0) from Edu_Registration r where r.Registration_Class_Ref = c.Class_ID
         and r.Registration_Canceled is not true)
    from Edu_ClassTeacherRel t
    join Edu_Class c on c.Class_ID = t.ClassTeacherRel_Class_Ref
    join Pub_Branch b on b.Branch_ID = c.Class_Branch_Ref
    left join Edu_Course co on co.Course_ID = c.Class_Course_Ref
    left join Edu_Term te on te.Term_ID = c.Class_Term_Ref
    left join Edu_ClassType ct on ct.ClassType_ID = c.Class_ClassType_Ref
    where b.Branch_Company_Ref = $1 and t.ClassTeacherRel_Teacher_Ref = $3
      and ($2 is null or c.Class_Branch_Ref = $2) and ($4 is null or c.Class_Department_Ref = $4) and ($5 is null or c.Class_Term_Ref = $5)) x
  where ($6 is null and $7 is null) or x.SessionHeld > 0
  order by x.Class_ID $$;
