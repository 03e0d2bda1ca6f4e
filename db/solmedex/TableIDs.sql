-- The codes handed to rows made on the web (WStudents, WRegistration ...): negative, one lower each time, so they
-- never meet the school program's own.
create table TableIDs (TableName text primary key, LastID int not null);

create function GetLastTableID(TableName text)
returns table (LastID int) language sql as $$
  insert into TableIDs as t (TableName, LastID) values ($1, -1)
  on conflict (TableName) do update set LastID = t.LastID - 1
  returning t.LastID
$$;
