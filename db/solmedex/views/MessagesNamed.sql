-- Messages with the names of sender and recipient (a student by national code, else a teacher or an administrator
-- by code), as the message lists and pages read them; Typ is MessageType, ID the MessageID.
create view MessagesNamed as
  select m.*, m.MessageID as ID, m.MessageType as Typ,
    coalesce(ss.FName, st.TeacherFName, su.FullName) as SenderFName, coalesce(ss.LName, st.TeacherLName, '') as SenderLName,
    coalesce(ss.FName || ' ' || ss.LName, st.TeacherFullName, su.FullName) as SenderFullname,
    coalesce(rs.FName, rt.TeacherFName, ru.FullName) as FName, coalesce(rs.LName, rt.TeacherLName, '') as LName
  from Messages m
  left join lateral (select FName, LName from Students where NCode = m.SenderNCode and SchoolID = m.SchoolID limit 1) ss on true
  left join Teachers st on m.SenderNCode is null and st.TeacherCode = m.SenderCode and st.SchoolID = m.SchoolID
  left join users su on m.SenderNCode is null and su.username = m.SenderCode
  left join lateral (select FName, LName from Students where NCode = m.RecipientNCode and SchoolID = m.SchoolID limit 1) rs on true
  left join Teachers rt on m.RecipientNCode is null and rt.TeacherCode = m.RecipientCode and rt.SchoolID = m.SchoolID
  left join users ru on m.RecipientNCode is null and ru.username = m.RecipientCode;

-- A person's received messages (Deleted: the deleted ones) or sent ones, of a pair (MessageType 0 or none: any), newest
-- first, one page (PageNo from 1, RowCount a page); the Count functions count them.
create function SelectAllUserMessages(MessageType int, UserCode text, SchoolID uuid, PageNo int = 1, RowCount int = 15,
  Deleted boolean = false)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.RecipientCode = $2 and m.SchoolID = $3 and ($1 = 0 or m.MessageType = $1)
    and m.Deleted = coalesce($6, false) and m.Confirmed
  order by m.MessageID desc offset (greatest(coalesce($4, 1), 1) - 1) * $5 limit $5
$$;

create function SelectAllUserMessagesCount(MessageType int, UserCode text, SchoolID uuid, Deleted boolean = false)
returns int language sql as $$
  select count(*)::int from Messages m where m.RecipientCode = $2 and m.SchoolID = $3 and ($1 = 0 or m.MessageType = $1)
    and m.Deleted = coalesce($4, false) and m.Confirmed
$$;

create function SelectAllSentUserMessages(MessageType int, UserCode text, SchoolID uuid, PageNo int = 1, RowCount int = 15)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.SenderCode = $2 and m.SchoolID = $3 and ($1 = 0 or m.MessageType = $1)
    and not m.SenderDeleted
  order by m.MessageID desc offset (greatest(coalesce($4, 1), 1) - 1) * $5 limit $5
$$;

create function SelectAllSentUserMessagesCount(MessageType int, UserCode text, SchoolID uuid)
returns int language sql as $$
  select count(*)::int from Messages m where m.SenderCode = $2 and m.SchoolID = $3 and ($1 = 0 or m.MessageType = $1)
    and not m.SenderDeleted
$$;

create function SelectAllTeacherMessages(MessageType int, TeacherCode text, SchoolID uuid, PageNo int = 1,
  RowCount int = 15, Deleted boolean = false)
returns setof MessagesNamed language sql as $$ select * from SelectAllUserMessages($1, $2, $3, $4, $5, $6) $$;

create function SelectAllTeacherMessagesCount(MessageType int, TeacherCode text, SchoolID uuid, Deleted boolean = false)
returns int language sql as $$ select SelectAllUserMessagesCount($1, $2, $3, $4) $$;

create function SelectAllSentTeacherMessages(MessageType int, TeacherCode text, SchoolID uuid, PageNo int = 1, RowCount int = 15)
returns setof MessagesNamed language sql as $$ select * from SelectAllSentUserMessages($1, $2, $3, $4, $5) $$;

create function SelectAllSentTeacherMessagesCount(MessageType int, TeacherCode text, SchoolID uuid)
returns int language sql as $$ select SelectAllSentUserMessagesCount($1, $2, $3) $$;

create function SelectAllStudentMessages(MessageType int = 0, NCode text = null, SchoolID uuid = null, PageNo int = 1,
  RowCount int = 15, Deleted boolean = false)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.RecipientNCode = $2 and m.SchoolID = $3 and (coalesce($1, 0) = 0 or m.MessageType = $1)
    and m.Deleted = coalesce($6, false) and m.Confirmed
  order by m.MessageID desc offset (greatest(coalesce($4, 1), 1) - 1) * $5 limit $5
$$;

create function SelectAllStudentMessagesCount(MessageType int = 0, NCode text = null, SchoolID uuid = null,
  Deleted boolean = false)
returns int language sql as $$
  select count(*)::int from Messages m where m.RecipientNCode = $2 and m.SchoolID = $3 and (coalesce($1, 0) = 0 or m.MessageType = $1)
    and m.Deleted = coalesce($4, false) and m.Confirmed
$$;

create function SelectAllSentStudentMessages(MessageType int, NCode text, SchoolID uuid, PageNo int = 1, RowCount int = 15)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.SenderNCode = $2 and m.SchoolID = $3 and ($1 = 0 or m.MessageType = $1)
    and not m.SenderDeleted
  order by m.MessageID desc offset (greatest(coalesce($4, 1), 1) - 1) * $5 limit $5
$$;

create function SelectAllSentStudentMessagesCount(MessageType int, NCode text, SchoolID uuid)
returns int language sql as $$
  select count(*)::int from Messages m where m.SenderNCode = $2 and m.SchoolID = $3 and ($1 = 0 or m.MessageType = $1)
    and not m.SenderDeleted
$$;

-- One message with the sender's and the recipient's names (Sent tells from which side it is opened; the row is the
-- same).
create function SelectOneUserMessage(MessageID int, MessageType int = 0, Sent int = 0)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.MessageID = $1 and ($2 = 0 or m.MessageType = $2)
$$;

create function SelectOneTchrMessage(MessageID int, MessageType int = 0, Sent int = 0)
returns setof MessagesNamed language sql as $$ select * from SelectOneUserMessage($1, $2, $3) $$;

create function SelectOneStdMessage(MessageID int, MessageType int = 0, Sent int = 0)
returns setof MessagesNamed language sql as $$ select * from SelectOneUserMessage($1, $2, $3) $$;

-- Admin_ConfirmMessages: the messages of a school (the empty Guid: every school) that are (Confirmed) let through or
-- waiting, and (Deleted) deleted by their recipient or not, newest first, one page; the Count function counts them.
create function SelectAllMessageForConfirm(PageNo int, RowCount int, SchoolID uuid, Confirmed boolean = false,
  Deleted boolean = false)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m
  where ($3 = '00000000-0000-0000-0000-000000000000' or m.SchoolID = $3) and m.Confirmed = $4 and m.Deleted = $5
  order by m.MessageID desc offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function SelectAllMessageForConfirmCount(SchoolID uuid, Confirmed boolean = false, Deleted boolean = false)
returns int language sql as $$
  select count(*)::int from Messages m
  where ($1 = '00000000-0000-0000-0000-000000000000' or m.SchoolID = $1) and m.Confirmed = $2 and m.Deleted = $3
$$;

-- Admin_ShowMessage: one message, confirmed or not.
create function SelectOneMessageForConfirm(MessageID int)
returns setof MessagesNamed language sql as $$ select * from MessagesNamed m where m.MessageID = $1 $$;

-- A teacher's received messages from the administrators (MessageType 4), not deleted, newest first, one page
-- (Teachers_UsersMessages); the Count function counts them.
create function SelectALLTchrMessagesUserView(PageNo int, RowCount int, TeacherCode text, SchoolID uuid)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.RecipientCode = $3 and m.SchoolID = $4 and m.MessageType = 4
    and m.SenderNCode is null and not m.Deleted and m.Confirmed
  order by m.MessageID desc offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function SelectALLTchrMessagesUserCount(TeacherCode text, SchoolID uuid)
returns int language sql as $$
  select count(*)::int from SelectALLTchrMessagesUserView(1, 2147483647, $1, $2)
$$;

-- An administrator's received messages from students (MessageType 3), not deleted, newest first, one page
-- (Admin_StudentsMessages); the Count function counts them.
create function SelectALLUserMessagesStdView(PageNo int, RowCount int, username text)
returns setof MessagesNamed language sql as $$
  select * from MessagesNamed m where m.RecipientCode = $3 and m.MessageType = 3 and m.SenderNCode is not null
    and not m.Deleted
  order by m.MessageID desc offset (greatest(coalesce($1, 1), 1) - 1) * $2 limit $2
$$;

create function SelectALLUserMessagesStdCount(username text)
returns int language sql as $$ select count(*)::int from SelectALLUserMessagesStdView(1, 2147483647, $1) $$;
