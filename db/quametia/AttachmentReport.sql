-- AttachmentReport (QuameTia.AttachmentReport).
create function SelectAllAttachmentReport(CustomerBranchRel_Branch_Ref bigint = null, CustomerBranchRel_CustomerGroup_Ref bigint = null,
  Attachment_AttachmentType_Ref text = null, Customer_RegDateFrom timestamp = null,
  Customer_RegDateTo timestamp = null, PageNo integer = null, RowCount integer = null)
returns setof Pub_Customer_View language sql as $$
  select * from Pub_Customer_View v
  where ($4 is null or v.Customer_RegDate >= $4)
    and ($5 is null or v.Customer_RegDate <= $5)
  order by v.Customer_ID
  offset greatest(coalesce($6, 1) - 1, 0) * coalesce($7, 2147483647) limit $7 $$;
