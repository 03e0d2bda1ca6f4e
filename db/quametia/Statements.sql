-- Statements (QuameTia.Statements).
create function SelectAllStatements(Statement_Branch_Ref bigint = null, Statement_Customer_Ref bigint = null)
returns setof Pay_Statement_View language sql as $$
  select * from Pay_Statement_View v
  where ($1 is null or v.Statement_Branch_Ref = $1)
    and ($2 is null or v.Statement_Customer_Ref = $2)
  order by v.Statement_ID $$;

create function SelectStatements(Statement_ID bigint = null)
returns setof Pay_Statement_View language sql as $$
  select * from Pay_Statement_View v
  where ($1 is null or v.Statement_ID = $1)
  order by v.Statement_ID $$;
