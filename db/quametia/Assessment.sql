-- Assessment (QuameTia.Assessment).
create function SelectAllAssessmentCount(Keyword text = null, Branch_ID bigint = null)
returns integer language sql as $$
  select count(*)::integer from Pub_Branch_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Branch_Code, v.Branch_Name, v.Branch_LName, v.Branch_Phone, v.Branch_Fax, v.Branch_Address) like '%' || $1 || '%')
    and ($2 is null or v.Branch_ID = $2) $$;

create function SelectAllAssessment(Keyword text = null, Branch_ID bigint = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($1 is null or $1 = '' or concat_ws(' ', v.Customer_FName, v.Customer_LName, v.Customer_LFName, v.Customer_LLName, v.Customer_Father, v.Customer_Shsh) like '%' || $1 || '%')
  order by v.Customer_ID
  offset greatest(coalesce($3, 1) - 1, 0) * coalesce($4, 2147483647) limit $4 $$;
