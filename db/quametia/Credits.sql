-- Credits (QuameTia.Credits).
create function SelectAllCreditsCount(Credit_Branch_Ref bigint = null, Credit_Department_Ref bigint = null, Credit_Term_Ref bigint = null,
  Credit_Customer_Ref bigint = null)
returns integer language sql as $$
  select count(*)::integer from Csh_Credit_View v
  where ($1 is null or v.Credit_Branch_Ref = $1)
    and ($2 is null or v.Credit_Department_Ref = $2)
    and ($3 is null or v.Credit_Term_Ref = $3)
    and ($4 is null or v.Credit_Customer_Ref = $4) $$;

create function SelectAllCredits(Credit_Branch_Ref bigint = null, Credit_Department_Ref bigint = null, Credit_Term_Ref bigint = null,
  Credit_Customer_Ref bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Csh_Credit_View language sql as $$
  select * from Csh_Credit_View v
  where ($1 is null or v.Credit_Branch_Ref = $1)
    and ($2 is null or v.Credit_Department_Ref = $2)
    and ($3 is null or v.Credit_Term_Ref = $3)
    and ($4 is null or v.Credit_Customer_Ref = $4)
  order by v.Credit_ID
  offset greatest(coalesce($5, 1) - 1, 0) * coalesce($6, 2147483647) limit $6 $$;
