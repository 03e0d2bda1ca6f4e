-- Groups of levels (courses) under a top group; SortCode orders them, Archive hides old ones.
create table LevelGroups (
  LevelGrpID int not null, SchoolID uuid not null, LevelGrpName text, HighGroupID int, SortCode int,
  Archive boolean not null default false,
  primary key (LevelGrpID, SchoolID));

-- A top group's level groups (HighGroupID 0 or All: every top group's) in their order; a LevelgrpID other than 0
-- starts the list at that group; the archived ones only when Archive is on.
create function GetLevelGroupsList(SchoolID uuid, HighGroupID int = 0, LevelgrpID int = 0, Archive boolean = false,
  "all" boolean = false)
returns setof LevelGroups language sql as $$
  select g.* from LevelGroups g
  where g.SchoolID = $1 and ($5 or coalesce($2, 0) = 0 or g.HighGroupID = $2) and ($4 or not g.Archive)
    and (coalesce($3, 0) = 0 or coalesce(g.SortCode, 0) >= (select coalesce(f.SortCode, 0) from LevelGroups f
      where f.LevelGrpID = $3 and f.SchoolID = $1))
  order by g.SortCode, g.LevelGrpID
$$;

-- The same, keeping the level groups with a class in the term for the student's group (GroupID 0: any).
create function GetLevelGroupsListForRegister(SchoolID uuid, HighGroupID int = 0, LevelgrpID int = 0, TermCode int = 0,
  Archive boolean = false, "all" boolean = false, GroupID int = 0)
returns setof LevelGroups language sql as $$
  select g.* from GetLevelGroupsList($1, $2, $3, $5, $6) g
  where exists (select 1 from Classes c join Levels l on l.LevelID = c.LevelCode and l.SchoolID = c.SchoolID
    where c.SchoolID = $1 and c.TermCode = $4 and l.LevelGrpID = g.LevelGrpID
      and (coalesce($7, 0) = 0 or c.GroupID is null or c.GroupID = $7))
$$;
