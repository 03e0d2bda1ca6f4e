-- The primary key columns of a table, in key order, as SQL Server's sp_pkeys gives them (the SOAP service's
-- deleted-records pass reads COLUMN_NAME, the fourth column).
create function getpk(TblName text)
returns table (TABLE_QUALIFIER text, TABLE_OWNER text, TABLE_NAME text, COLUMN_NAME text, KEY_SEQ int, PK_NAME text)
language sql as $$
  select current_database()::text, n.nspname::text, c.relname::text, a.attname::text, k.n::int, i.relname::text
  from pg_index x
  join pg_class c on c.oid = x.indrelid
  join pg_namespace n on n.oid = c.relnamespace
  join pg_class i on i.oid = x.indexrelid
  cross join lateral unnest(x.indkey) with ordinality k(attnum, n)
  join pg_attribute a on a.attrelid = c.oid and a.attnum = k.attnum
  where x.indisprimary and c.relname = lower($1) and pg_table_is_visible(c.oid)
  order by k.n
$$;
