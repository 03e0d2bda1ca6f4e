-- Loaded into each database first: the T-SQL type and functions that the procedures here and the given SQL use.
create domain tinyint as smallint check (value between 0 and 255);

create function isnull(anycompatible, anycompatible) returns anycompatible
language sql immutable as $$ select coalesce($1, $2) $$;
