-- CustomerAttachment (QuameTia.CustomerAttachment).
create function InsertPub_Attachment(Attachment_AttachmentType_Ref bigint = null, Attachment_Customer_Ref bigint = null,
  Attachment_FileName text = null)
returns bigint language sql as $$
  insert into Pub_Attachment (Attachment_AttachmentType_Ref, Attachment_Customer_Ref, Attachment_FileName)
  values ($1, $2, $3)
  returning Attachment_ID $$;

create function UpdatePub_Attachment(Attachment_ID bigint = null, Attachment_AttachmentType_Ref bigint = null, Attachment_FileName text = null)
returns void language sql as $$
  update Pub_Attachment set Attachment_AttachmentType_Ref = $2, Attachment_FileName = $3
  where Attachment_ID = $1 $$;

create function SelectAllCustomerAttachment(Attachment_Customer_Ref bigint = null)
returns setof Pub_Attachment_View language sql as $$
  select * from Pub_Attachment_View v
  where ($1 is null or v.Attachment_Customer_Ref = $1)
  order by v.Attachment_ID $$;
