-- The older site's administrators (users: the admin sign-in at ~/Login.aspx). password is the SHA1 of the password
-- and salt (FormsAuthentication.HashPasswordForStoringInConfigFile); LevelCode is the user's AccessLevels row.
create table users (
  username text primary key, password text, salt text, FullName text, E_mail text, SchoolID uuid,
  LevelCode int, reg_date text);

-- users.verifypassword reads username, password, salt by position; the pages read FullName, E_Mail, SchoolID, LevelCode.
create function lookupuser(username text)
returns table (username text, password text, salt text, FullName text, E_mail text, SchoolID uuid, LevelCode int)
language sql as $$
  select u.username, u.password, u.salt, u.FullName, u.E_mail, u.SchoolID, u.LevelCode
  from users u where u.username = lookupuser.username
$$;

-- users.updateuser (username, fullname, E_mail) and CreateUser's edit (also oldusername, LevelID, SchoolID and the
-- password hash and salt): the row named oldusername, or username when that is not given.
create function update_users(username text, fullname text = null, E_mail text = null, oldusername text = null,
  LevelID int = null, SchoolID uuid = null, password text = null, salt text = null)
returns void language sql as $$
  update users u set username = update_users.username, FullName = coalesce(update_users.fullname, u.FullName),
    E_mail = coalesce(update_users.E_mail, u.E_mail), LevelCode = coalesce(update_users.LevelID, u.LevelCode),
    SchoolID = coalesce(update_users.SchoolID, u.SchoolID), password = coalesce(update_users.password, u.password),
    salt = coalesce(update_users.salt, u.salt)
  where u.username = coalesce(update_users.oldusername, update_users.username)
$$;

-- The admin sign-in's "send my password": the user of that e-mail (username, FullName).
create function SelectUserByEmail(EMail text)
returns table (username text, FullName text) language sql as $$
  select u.username, u.FullName from users u where u.E_mail = SelectUserByEmail.EMail limit 1
$$;

-- The administrators working in a school (Admin_UsersList), with their access level's name.
create function SelectAllUsers(SchoolID uuid)
returns table (username text, FullName text, E_mail text, SchoolID uuid, LevelCode int, LevelName text) language sql as $$
  select u.username, u.FullName, u.E_mail, b.SchoolID, u.LevelCode, l.LevelName
  from Branches b join users u on u.username = b.username left join AccessLevels l on l.LevelID = u.LevelCode
  where b.SchoolID = $1 order by u.username
$$;

create function DeleteUser(username text)
returns void language sql as $$
  delete from Branches b where b.username = $1;
  delete from users u where u.username = $1
$$;

-- The school's administrators, for a teacher's message to them (Teachers_SendMessageToUsers).
create function GetManagers(SchoolID uuid)
returns table (username text, FullName text) language sql as $$
  select u.username, u.FullName from Branches b join users u on u.username = b.username
  where b.SchoolID = $1 order by u.FullName
$$;
