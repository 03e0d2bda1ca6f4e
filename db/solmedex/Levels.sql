-- Levels (courses) of a level group, with their fee (Salary).
create table Levels (
  LevelID int not null, SchoolID uuid not null, LevelName text, LevelGrpID int, Salary int, SortCode int,
  Archive boolean not null default false, HideInPortal boolean not null default false,
  primary key (LevelID, SchoolID));

-- A level group's levels in their order, archived ones too; a LevelID other than 0 starts the list at that level.
create function GetLevelsListWithArchive(SchoolID uuid, HighGroupID int = 0, LevelGrpID int = 0, LevelID int = 0)
returns setof Levels language sql as $$
  select l.* from Levels l
  where l.SchoolID = $1 and (coalesce($3, 0) = 0 or l.LevelGrpID = $3)
    and (coalesce($2, 0) = 0 or exists (select 1 from LevelGroups g where g.LevelGrpID = l.LevelGrpID
      and g.SchoolID = l.SchoolID and g.HighGroupID = $2))
    and (coalesce($4, 0) = 0 or coalesce(l.SortCode, 0) >= (select coalesce(f.SortCode, 0) from Levels f
      where f.LevelID = $4 and f.SchoolID = $1))
  order by l.SortCode, l.LevelID
$$;

-- The same without the archived levels; HideInPortal, when given, keeps the levels so marked (or the others).
create function GetLevelsList(SchoolID uuid, HighGroupID int = 0, LevelGrpID int = 0, LevelID int = 0,
  HideInPortal boolean = null)
returns setof Levels language sql as $$
  select l.* from GetLevelsListWithArchive($1, $2, $3, $4) l
  where not l.Archive and ($5 is null or l.HideInPortal = $5)
$$;

-- The levels with a class in the term for the student's group (GroupID 0: any); the archived ones only when
-- Archive is on, every level group's when All is.
create function GetLevelsListForRegister(SchoolID uuid, HighGroupID int = 0, LevelGrpID int = 0, LevelID int = 0,
  TermCode int = 0, GroupID int = 0, "all" boolean = false, Archive boolean = false, HideInPortal boolean = null)
returns setof Levels language sql as $$
  select l.* from GetLevelsListWithArchive($1, $2, case when $7 then 0 else $3 end, $4) l
  where ($8 or not l.Archive) and ($9 is null or l.HideInPortal = $9)
    and exists (select 1 from Classes c where c.SchoolID = $1 and c.TermCode = $5 and c.LevelCode = l.LevelID
      and (coalesce($6, 0) = 0 or c.GroupID is null or c.GroupID = $6))
$$;

-- The level after SortCode in the high group (Students_Registration's prerequisite check): LevelID, LevelGrpID.
create function GetNextLevelGrpID_LevelID(SchoolID uuid, SortCode int, HighGroupID int)
returns table (LevelID int, LevelGrpID int) language sql as $$
  select l.LevelID, l.LevelGrpID from Levels l
  join LevelGroups g on g.LevelGrpID = l.LevelGrpID and g.SchoolID = l.SchoolID
  where l.SchoolID = $1 and g.HighGroupID = $3 and l.SortCode > coalesce($2, 0) and not l.Archive
  order by l.SortCode limit 1
$$;
