-- Coding (QuameTia.Coding): finds a row of a chart valid in the year by the codes of its levels (کل, معین, جزء,
-- تفصیلی 1-3; 0 where a level is not given). When the codes name no row, the last one is taken as the code of a
-- detailed account linked to the row the ones before it name (the seventh code can only be such an account).
create function SelectCoding(Year_ID bigint = null, Coding_Company_Ref bigint = null, Coding_Branch_Ref bigint = null, Code_Coll bigint = null,
  Code_Moin bigint = null, Code_Joz1 bigint = null, Code_Joz2 bigint = null, Code_Joz3 bigint = null,
  Code_Joz4 bigint = null, Code_Joz5 bigint = null)
returns table (Coding_ID bigint, Coding_Type tinyint, Coding_IsClass boolean, Coding_IsInformation boolean, Tafsily_ID bigint)
language sql as $$
  with y as (select Year_No from Pub_Year where Year_ID = $1),
  p as (select array_remove(array[nullif($4, 0), nullif($5, 0), nullif($6, 0), nullif($7, 0), nullif($8, 0), nullif($9, 0), nullif($10, 0)], null) as a),
  c as (
    select c.*, p.a from Acc_Coding c, y, p
    where c.Coding_Company_Ref = $2 and c.Coding_Branch_Ref is not distinct from $3
      and coalesce(c.Coding_Create, 0) <= y.Year_No and (coalesce(c.Coding_Expire, 0) = 0 or c.Coding_Expire > y.Year_No)),
  found as (
    -- the row the codes name
    select c.Coding_ID, c.Coding_Type, c.Coding_IsClass, c.Coding_IsInformation, null::bigint as Tafsily_ID, 1 as o
    from c
    where cardinality(c.a) between 1 and 6
      and array_remove(array[c.Coding_CodeColl, c.Coding_CodeMoin, c.Coding_CodeJoz1, c.Coding_CodeJoz2, c.Coding_CodeJoz3, c.Coding_CodeJoz4], null) = c.a
    union all
    -- the row all but the last name, and its detailed account with the last code
    select c.Coding_ID, c.Coding_Type, c.Coding_IsClass, c.Coding_IsInformation, t.Tafsily_ID, 2
    from c
    join Acc_Relation r on r.Relation_Coding_Ref = c.Coding_ID
    join Acc_Tafsily t on t.Tafsily_ID = r.Relation_Tafsily_Ref and t.Tafsily_Code = c.a[cardinality(c.a)], y
    where cardinality(c.a) >= 2
      and array_remove(array[c.Coding_CodeColl, c.Coding_CodeMoin, c.Coding_CodeJoz1, c.Coding_CodeJoz2, c.Coding_CodeJoz3, c.Coding_CodeJoz4], null) = c.a[1:cardinality(c.a) - 1]
      and coalesce(r.Relation_Create, 0) <= y.Year_No and (coalesce(r.Relation_Expire, 0) = 0 or r.Relation_Expire > y.Year_No))
  select Coding_ID, Coding_Type, Coding_IsClass, Coding_IsInformation, Tafsily_ID from found order by o limit 1 $$;
