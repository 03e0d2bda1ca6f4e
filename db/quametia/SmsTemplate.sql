-- SmsTemplate (QuameTia.SmsTemplate).
create function SelectAllSmsTemplate(Template_Type_Ref bigint = null, Template_Branch_Ref bigint = null, Template_SmsEnabled boolean = null,
  Template_MessageEnabled boolean = null)
returns setof Sms_Template_View language sql as $$
  select * from Sms_Template_View v
  where ($1 is null or v.Template_Type_Ref = $1)
    and ($2 is null or v.Template_Branch_Ref = $2)
    and ($3 is null or v.Template_SmsEnabled = $3)
    and ($4 is null or v.Template_MessageEnabled = $4)
  order by v.Template_ID $$;
