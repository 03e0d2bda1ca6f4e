-- Loaded into each database first: the T-SQL type and functions that the procedures here and the given SQL use.
create domain tinyint as smallint check (value between 0 and 255);

create function isnull(anycompatible, anycompatible) returns anycompatible
language sql immutable as $$ select coalesce($1, $2) $$;

-- T-SQL's + joins strings ('a' + ' ' + 'b'; a null gives null, as there).
create operator + (leftarg = text, rightarg = text, function = textcat);

-- T-SQL's bit takes and compares to 0 and 1 (Active = 1, Set UnRead = 1): an int converts to boolean implicitly.
update pg_cast set castcontext = 'i' where castsource = 'integer'::regtype and casttarget = 'boolean'::regtype;
