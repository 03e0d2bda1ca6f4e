-- A student's whole profile, as the profile and invoice pages read it (Select * From StudentsProfile).
create view StudentsProfile as
  select s.* from Students s;

-- The students report (Admin_StudentsReport): the students of the school (or of the administrator's schools), of the
-- group (-1 or 0: any), whose name or national code holds the text, confirmed or not (isOK), one page (PageNo from
-- 1); the Count function counts them.
create function StudentsProfileReport(PageNo int, RowCount int, username text, SchoolID uuid, SearchText text = '',
  HighGroupID int = -1, GroupID int = -1, isOK boolean = true)
returns setof StudentsProfile language sql as $$
  select * from StudentsProfile s where UserSchool($3, $4, s.SchoolID)
    and (coalesce($6, -1) <= 0 or s.HighGroupID = $6) and (coalesce($7, -1) <= 0 or s.GroupID = $7)
    and s.isOK = coalesce($8, s.isOK)
    and (coalesce($5, '') = '' or translate(coalesce(s.FName, '') || ' ' || coalesce(s.LName, ''), 'ی', 'ي') ilike '%' || $5 || '%'
      or s.NCode ilike '%' || $5 || '%')
  order by s.LName, s.FName offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function StudentsProfileCount(username text, SchoolID uuid, SearchText text = '', HighGroupID int = -1,
  GroupID int = -1, isOK boolean = true)
returns int language sql as $$ select count(*)::int from StudentsProfileReport(1, 2147483647, $1, $2, $3, $4, $5, $6) $$;
