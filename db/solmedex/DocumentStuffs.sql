-- The lines of a Documents row: an item, how many and its price.
create table DocumentStuffs (
  DocumentStuffID int not null, SchoolID uuid not null, DocumentID int, StuffCode int, StuffName text, Count int,
  Price int, isOK boolean not null default false, Sent int, WebID uuid,
  primary key (DocumentStuffID, SchoolID));

-- The stuffs (books, ...) the student bought, with their document.
create function GetAllStdudentStuffsInfo(NCode text, SchoolID uuid)
returns table (DocumentID int, DocDate timestamp, StuffName text, Count int, Price int, isOK boolean) language sql as $$
  select d.DocumentID, d.DocDate, ds.StuffName, ds.Count, ds.Price, ds.isOK
  from DocumentStuffs ds
  join Documents d on d.DocumentID = ds.DocumentID and d.SchoolID = ds.SchoolID
  join Students s on s.StdCode = d.StdCode and s.GroupID = d.GroupID and s.SchoolID = d.SchoolID
  where s.NCode = $1 and ds.SchoolID = $2 order by d.DocDate desc
$$;

create function GetSumStdudentStuffs(NCode text, SchoolID uuid)
returns table (SumStuffs int) language sql as $$
  select coalesce(sum(ds.Count * ds.Price), 0)::int from DocumentStuffs ds
  join Documents d on d.DocumentID = ds.DocumentID and d.SchoolID = ds.SchoolID
  join Students s on s.StdCode = d.StdCode and s.GroupID = d.GroupID and s.SchoolID = d.SchoolID
  where s.NCode = $1 and ds.SchoolID = $2
$$;
