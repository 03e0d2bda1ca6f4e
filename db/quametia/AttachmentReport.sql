-- AttachmentReport (QuameTia.AttachmentReport): the attachments (of the types listed, or of any) of the branch's
-- customers (of the group, registered in the dates), one row each, with the customer's relation to the branch.
create function SelectAllAttachmentReport(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_CustomerGroup_Ref bigint = null,
  Attachment_AttachmentType_Ref text = null, Customer_RegDateFrom timestamp = null,
  Customer_RegDateTo timestamp = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select (jsonb_populate_record(v, jsonb_build_object('attachmenttype_name', t.AttachmentType_Name, 'branch_name', b.Branch_Name,
    'customerbranchrel_code', r.CustomerBranchRel_Code, 'customerbranchrel_kind', r.CustomerBranchRel_Kind,
    'customergroup_name', g.CustomerGroup_Name))).*
  from Pub_Customer_View v
  join Pub_CustomerBranchRel r on r.CustomerBranchRel_Customer_Ref = v.Customer_ID
  join Pub_Attachment a on a.Attachment_Customer_Ref = v.Customer_ID
  left join Pub_AttachmentType t on t.AttachmentType_ID = a.Attachment_AttachmentType_Ref
  left join Pub_Branch b on b.Branch_ID = r.CustomerBranchRel_Branch_Ref
  left join Pub_CustomerGroup g on g.CustomerGroup_ID = r.CustomerBranchRel_CustomerGroup_Ref
  where ($1 is null or r.CustomerBranchRel_Branch_Ref = $1)
    and ($2 is null or r.CustomerBranchRel_CustomerGroup_Ref = $2)
    and ($3 is null or $3 in ('', '0') or a.Attachment_AttachmentType_Ref::text = any(string_to_array(replace($3, ' ', ''), ',')))
    and ($4 is null or v.Customer_RegDate >= $4)
    and ($5 is null or v.Customer_RegDate <= $5)
  order by v.Customer_ID, a.Attachment_ID
  offset greatest(coalesce($6, 1) - 1, 0) * coalesce($7, 2147483647) limit $7 $$;
