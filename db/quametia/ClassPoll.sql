-- ClassPoll (QuameTia.ClassPoll).
create function Portal_SelectStudentClassPolls(Customer_ID bigint = null, Branch_ID bigint = null, Class_ID bigint = null, ForceRegister boolean = null,
  ForceReportCard boolean = null, IsAnwsered boolean = null)
returns setof Edu_Registration_View language sql as $$
  -- The active polls of the student's classes in the branch, one row a registration and class poll; answered or not.
  select p.* from Edu_Registration_View v
  join Por_ClassPollRel r on r.ClassPollRel_Class_Ref = v.Registration_Class_Ref
  join Por_Poll pl on pl.Poll_ID = r.ClassPollRel_Poll_Ref
  cross join lateral json_populate_record(v, json_build_object('classpollrel_id', r.ClassPollRel_ID,
    'classpollrel_poll_ref', r.ClassPollRel_Poll_Ref, 'classpollrel_transcript', r.ClassPollRel_Transcript,
    'classpollrel_registration', r.ClassPollRel_Registration, 'poll_title', pl.Poll_Title,
    'poll_description', pl.Poll_Description, 'poll_foradvice', pl.Poll_ForAdvice)) p
  where v.Registration_Student_Ref = $1 and v.Class_Branch_Ref = $2 and ($3 is null or v.Registration_Class_Ref = $3)
    and coalesce(pl.Poll_Active, false)
    and ($4 is null or coalesce(r.ClassPollRel_Registration, false) = $4)
    and ($5 is null or coalesce(r.ClassPollRel_Transcript, false) = $5)
    and ($6 is null or exists (select 1 from Por_PollAnswer a where a.PollAnswer_ClassPollRel_Ref = r.ClassPollRel_ID
                               and a.PollAnswer_Customer_Ref = $1) = $6)
  order by v.Registration_ID, r.ClassPollRel_ID $$;
