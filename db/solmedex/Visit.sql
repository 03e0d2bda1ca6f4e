-- The site's visit counter (users.GetVisit, users.UpdateVisit): one row.
create table Visit (Visit int not null default 0);
insert into Visit values (0);

create function UpdateVisit()
returns void language sql as $$ update Visit set Visit = Visit + 1 $$;
