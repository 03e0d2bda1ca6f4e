-- A class with its term, level, teacher and kind, and how many have registered in it (RegCount).
create view ClassesView as
  select c.ClassCode, c.SchoolID, c.SchlCode, c.TermCode, c.LevelCode, c.GroupID, c.HighGroupID, c.TeacherCode,
    c.ClassTypeID, c.ClassTitle, c.Property, c.BeginDate, c.EndDate, c.ExamDate, c.Capacity,
    (select count(*)::int from Registration r where r.ClassCode = c.ClassCode and r.SchoolID = c.SchoolID) as RegCount,
    t.TermName, l.LevelName, l.LevelGrpID, te.TeacherFullName as TeacherName, ct.ClassTypeName
  from Classes c
  left join Terms t on t.TermCode = c.TermCode and t.SchoolID = c.SchoolID
  left join Levels l on l.LevelID = c.LevelCode and l.SchoolID = c.SchoolID
  left join Teachers te on te.TeacherCode = c.TeacherCode and te.SchoolID = c.SchoolID
  left join ClassTypes ct on ct.ClassTypeID = c.ClassTypeID and ct.SchoolID = c.SchoolID;

create function SelectClass(ClassCode int, SchoolID uuid)
returns setof ClassesView language sql as $$ select * from ClassesView c where c.ClassCode = $1 and c.SchoolID = $2 $$;

-- The school's classes of a term, of a teacher (empty, 0 or -1: any) and a class (0: any), one page (PageNo from 1).
create function SelectAllClasses(PageNo int, RowCount int, SchoolID uuid, TeacherCode text = null, TermCode int = 0,
  ClassCode int = 0)
returns setof ClassesView language sql as $$
  select * from ClassesView c where c.SchoolID = $3 and (coalesce($4, '') in ('', '0', '-1') or c.TeacherCode = $4)
    and (coalesce($5, 0) in (-1, 0) or c.TermCode = $5) and (coalesce($6, 0) in (-1, 0) or c.ClassCode = $6)
  order by c.ClassCode offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function SelectAllClassesCount(SchoolID uuid, TeacherCode text = null, TermCode int = 0, ClassCode int = 0)
returns table (TotalRecords int) language sql as $$
  select count(*)::int from Classes c where c.SchoolID = $1 and (coalesce($2, '') in ('', '0', '-1') or c.TeacherCode = $2)
    and (coalesce($3, 0) in (-1, 0) or c.TermCode = $3) and (coalesce($4, 0) in (-1, 0) or c.ClassCode = $4)
$$;

-- The admin's class report: the classes of the filters (0, -1 or empty: any), one page.
create function ClassesReport(PageNo int, RowCount int, username text, SchoolID uuid, HighGroupID int = 0,
  GroupID int = 0, TermCode int = 0, TeacherCode text = null, ClassTypeID int = 0, LevelGrpID int = 0, LevelCode int = 0)
returns setof ClassesView language sql as $$
  select * from ClassesView c where c.SchoolID = $4 and (coalesce($5, 0) in (-1, 0) or c.HighGroupID = $5)
    and (coalesce($6, 0) in (-1, 0) or c.GroupID = $6) and (coalesce($7, 0) in (-1, 0) or c.TermCode = $7)
    and (coalesce($8, '') in ('', '0', '-1') or c.TeacherCode = $8) and (coalesce($9, 0) in (-1, 0) or c.ClassTypeID = $9)
    and (coalesce($10, 0) in (-1, 0) or c.LevelGrpID = $10) and (coalesce($11, 0) in (-1, 0) or c.LevelCode = $11)
  order by c.ClassCode offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function ClassesReportCount(username text, SchoolID uuid, HighGroupID int = 0, GroupID int = 0, TermCode int = 0,
  TeacherCode text = null, ClassTypeID int = 0, LevelGrpID int = 0, LevelCode int = 0)
returns table (TotalRecords int) language sql as $$
  select count(*)::int from ClassesReport(1, 2147483647, $1, $2, $3, $4, $5, $6, $7, $8, $9)
$$;

-- The term's classes a reseller may register in, of a level (0: any), kind (empty: any) and group (0: any),
-- with room left; one page.
create function GetClassesForRegisterationReseller(PageNo int, RowCount int, TermCode int, SchoolID uuid, LevelID int = 0,
  ClassType text = null, SepSex int = 0, GroupID int = 0)
returns setof ClassesView language sql as $$
  select * from ClassesView c where c.TermCode = $3 and c.SchoolID = $4 and (coalesce($5, 0) in (-1, 0) or c.LevelCode = $5)
    and (coalesce($6, '') = '' or c.ClassTypeID::text = $6) and (coalesce($8, 0) in (-1, 0) or c.GroupID = $8)
    and (c.Capacity is null or c.RegCount < c.Capacity)
  order by c.ClassCode offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function GetClassesForRegisterationCountReseller(TermCode int, SchoolID uuid, levelID int = 0, ClassType text = null,
  SepSex int = 0, GroupID int = 0)
returns table (TotalRecords int) language sql as $$
  select count(*)::int from GetClassesForRegisterationReseller(1, 2147483647, $1, $2, $3, $4, $5, $6)
$$;

-- One class for a guest's registration (as a one-row page).
create function GetOneClassForRegisteration(PageNo int, RowCount int, ClassCode int, SchoolID uuid)
returns setof ClassesView language sql as $$ select * from ClassesView c where c.ClassCode = $3 and c.SchoolID = $4 $$;

-- Students_Registration: the term's classes of a level open to the student (SepSex: only the classes of the
-- student's kind, ClassType; CheckProperty 1: only those of the property ClassProperty), one page; Count counts them.
create function GetClassesForRegisterationCount(TermCode int, SchoolID uuid, LevelID int, ClassType text = '',
  SepSex boolean = false, ClassProperty text = '', CheckProperty int = 0)
returns int language sql as $$
  select count(*)::int from ClassesView c
  where c.TermCode = $1 and c.SchoolID = $2 and c.LevelCode = $3 and (not coalesce($5, false) or c.ClassTypeName = $4)
    and (coalesce($7, 0) = 0 or c.Property = $6)
$$;

create function GetClassesForRegisteration(PageNo int, RowCount int, TermCode int, SchoolID uuid, LevelID int,
  ClassType text = '', SepSex boolean = false, ClassProperty text = '', CheckProperty int = 0)
returns setof ClassesView language sql as $$
  select * from ClassesView c
  where c.TermCode = $3 and c.SchoolID = $4 and c.LevelCode = $5 and (not coalesce($7, false) or c.ClassTypeName = $6)
    and (coalesce($9, 0) = 0 or c.Property = $8)
  order by c.ClassCode
  offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

-- A teacher's classes in a term (ClassCode 0 or none: all of them), for the teachers' class pages.
create function GetTeacherClasses(TeacherCode text, SchoolID uuid, TermCode int = 0, ClassCode int = 0)
returns setof ClassesView language sql as $$
  select * from ClassesView c where c.TeacherCode = $1 and c.SchoolID = $2
    and (coalesce($3, 0) = 0 or c.TermCode = $3) and (coalesce($4, 0) = 0 or c.ClassCode = $4)
  order by c.ClassCode
$$;

-- The classes of a term and level (LevelCode 0: every level) to pick for the attendance report.
create function SelectAllClassesForAttend(SchoolID uuid, TermCode int, LevelCode int = 0)
returns setof ClassesView language sql as $$
  select * from ClassesView c where c.SchoolID = $1 and c.TermCode = $2 and (coalesce($3, 0) = 0 or c.LevelCode = $3)
  order by c.ClassCode
$$;
