-- The tables and procedures that Mono's System.Web SqlMembershipProvider and SqlRoleProvider call (Web.config:
-- DefaultConnection). Names, parameters, result columns (read by position) and return codes are the ones those
-- providers use. Dates with no value yet hold 1754-01-01, as the providers expect.
create table aspnet_Applications (
  ApplicationId uuid primary key default gen_random_uuid(),
  ApplicationName text not null, LoweredApplicationName text not null unique);

create table aspnet_Users (
  ApplicationId uuid not null references aspnet_Applications, UserId uuid primary key default gen_random_uuid(),
  UserName text not null, LoweredUserName text not null, LastActivityDate timestamp not null,
  unique (ApplicationId, LoweredUserName));

create table aspnet_Membership (
  ApplicationId uuid not null references aspnet_Applications, UserId uuid primary key references aspnet_Users,
  Password text not null, PasswordFormat integer not null, PasswordSalt text not null,
  Email text, LoweredEmail text, PasswordQuestion text, PasswordAnswer text, Comment text,
  IsApproved boolean not null, IsLockedOut boolean not null default false,
  CreateDate timestamp not null, LastLoginDate timestamp not null, LastPasswordChangedDate timestamp not null,
  LastLockoutDate timestamp not null default '1754-01-01',
  FailedPasswordAttemptCount integer not null default 0,
  FailedPasswordAttemptWindowStart timestamp not null default '1754-01-01',
  FailedPasswordAnswerAttemptCount integer not null default 0,
  FailedPasswordAnswerAttemptWindowStart timestamp not null default '1754-01-01');

create table aspnet_Roles (
  ApplicationId uuid not null references aspnet_Applications, RoleId uuid primary key default gen_random_uuid(),
  RoleName text not null, LoweredRoleName text not null, unique (ApplicationId, LoweredRoleName));

create table aspnet_UsersInRoles (
  UserId uuid not null references aspnet_Users, RoleId uuid not null references aspnet_Roles,
  primary key (UserId, RoleId));

create table aspnet_SchemaVersions (
  Feature text primary key, CompatibleSchemaVersion text not null, IsCurrentVersion boolean not null);
insert into aspnet_SchemaVersions values ('common', '1', true), ('membership', '1', true), ('role manager', '1', true);

-- Lookups shared by the procedures below.
create function aspnet_Applications_CreateApplication(ApplicationName text) returns uuid language sql as $$
  insert into aspnet_Applications (ApplicationName, LoweredApplicationName) values ($1, lower($1))
  on conflict (LoweredApplicationName) do update set ApplicationName = aspnet_Applications.ApplicationName
  returning ApplicationId $$;

create function aspnet_UserId(ApplicationName text, UserName text) returns uuid language sql stable as $$
  select u.UserId from aspnet_Users u join aspnet_Applications a on a.ApplicationId = u.ApplicationId
   where a.LoweredApplicationName = lower($1) and u.LoweredUserName = lower($2) $$;

create function aspnet_RoleId(ApplicationName text, RoleName text) returns uuid language sql stable as $$
  select r.RoleId from aspnet_Roles r join aspnet_Applications a on a.ApplicationId = r.ApplicationId
   where a.LoweredApplicationName = lower($1) and r.LoweredRoleName = lower($2) $$;

-- 0 when the feature's schema version is installed.
create function aspnet_CheckSchemaVersion(Feature text, CompatibleSchemaVersion text) returns integer language sql as $$
  select case when exists (select from aspnet_SchemaVersions v
    where lower(v.Feature) = lower($1) and v.CompatibleSchemaVersion = $2) then 0 else 1 end $$;

-- ---------------------------------------------------------------- membership
-- 0 created; 6 user name taken; 7 e-mail taken (UniqueEmail); 10 user id taken.
create function aspnet_Membership_CreateUser(ApplicationName text, UserName text, Password text, PasswordSalt text,
  Email text = null, PasswordQuestion text = null, PasswordAnswer text = null, IsApproved boolean = true,
  CurrentTimeUtc timestamp = null, CreateDate timestamp = null, UniqueEmail boolean = false,
  PasswordFormat integer = 0, UserId uuid = null)
returns integer language plpgsql as $$
#variable_conflict use_variable
declare app uuid := aspnet_Applications_CreateApplication(ApplicationName);
  uid uuid := aspnet_UserId(ApplicationName, UserName);
  t timestamp := coalesce(CreateDate, CurrentTimeUtc, localtimestamp);
begin
  if exists (select from aspnet_Membership m where m.UserId = uid) then return 6; end if;
  if UniqueEmail and exists (select from aspnet_Membership m where m.ApplicationId = app and m.LoweredEmail = lower(Email))
    then return 7; end if;
  if uid is null then
    if exists (select from aspnet_Users u where u.UserId = UserId) then return 10; end if;
    insert into aspnet_Users (ApplicationId, UserId, UserName, LoweredUserName, LastActivityDate)
    values (app, coalesce(UserId, gen_random_uuid()), UserName, lower(UserName), t) returning aspnet_Users.UserId into uid;
  end if;
  insert into aspnet_Membership (ApplicationId, UserId, Password, PasswordFormat, PasswordSalt, Email, LoweredEmail,
    PasswordQuestion, PasswordAnswer, IsApproved, CreateDate, LastLoginDate, LastPasswordChangedDate)
  values (app, uid, Password, PasswordFormat, PasswordSalt, Email, lower(Email),
    PasswordQuestion, PasswordAnswer, IsApproved, t, t, t);
  return 0;
end $$;

create function aspnet_Membership_GetUserByName(ApplicationName text, UserName text, CurrentTimeUtc timestamp = null,
  UpdateLastActivity boolean = false)
returns table (Email text, PasswordQuestion text, Comment text, IsApproved boolean, CreateDate timestamp,
  LastLoginDate timestamp, LastActivityDate timestamp, LastPasswordChangedDate timestamp, UserId uuid,
  IsLockedOut boolean, LastLockoutDate timestamp)
language plpgsql as $$
#variable_conflict use_variable
declare uid uuid := aspnet_UserId(ApplicationName, UserName);
begin
  if UpdateLastActivity then
    update aspnet_Users u set LastActivityDate = coalesce(CurrentTimeUtc, localtimestamp) where u.UserId = uid;
  end if;
  return query select m.Email, m.PasswordQuestion, m.Comment, m.IsApproved, m.CreateDate, m.LastLoginDate,
    u.LastActivityDate, m.LastPasswordChangedDate, u.UserId, m.IsLockedOut, m.LastLockoutDate
    from aspnet_Users u join aspnet_Membership m on m.UserId = u.UserId where u.UserId = uid;
end $$;

-- As GetUserByName, with the user name in the ninth column.
create function aspnet_Membership_GetUserByUserId(UserId uuid, CurrentTimeUtc timestamp = null,
  UpdateLastActivity boolean = false)
returns table (Email text, PasswordQuestion text, Comment text, IsApproved boolean, CreateDate timestamp,
  LastLoginDate timestamp, LastActivityDate timestamp, LastPasswordChangedDate timestamp, UserName text,
  IsLockedOut boolean, LastLockoutDate timestamp)
language plpgsql as $$
#variable_conflict use_variable
begin
  if UpdateLastActivity then
    update aspnet_Users u set LastActivityDate = coalesce(CurrentTimeUtc, localtimestamp) where u.UserId = UserId;
  end if;
  return query select m.Email, m.PasswordQuestion, m.Comment, m.IsApproved, m.CreateDate, m.LastLoginDate,
    u.LastActivityDate, m.LastPasswordChangedDate, u.UserName, m.IsLockedOut, m.LastLockoutDate
    from aspnet_Users u join aspnet_Membership m on m.UserId = u.UserId where u.UserId = UserId;
end $$;

-- The provider checks the password itself from this row; a locked-out user gets no row.
create function aspnet_Membership_GetPasswordWithFormat(ApplicationName text, UserName text,
  UpdateLastLoginActivityDate boolean = false, CurrentTimeUtc timestamp = null)
returns table (Password text, PasswordFormat integer, PasswordSalt text, FailedPasswordAttemptCount integer,
  FailedPasswordAnswerAttemptCount integer, IsApproved boolean, LastLoginDate timestamp, LastActivityDate timestamp)
language plpgsql as $$
#variable_conflict use_variable
declare uid uuid := aspnet_UserId(ApplicationName, UserName);
begin
  if UpdateLastLoginActivityDate then
    update aspnet_Membership m set LastLoginDate = CurrentTimeUtc where m.UserId = uid and m.IsApproved;
    update aspnet_Users u set LastActivityDate = CurrentTimeUtc where u.UserId = uid;
  end if;
  return query select m.Password, m.PasswordFormat, m.PasswordSalt, m.FailedPasswordAttemptCount,
    m.FailedPasswordAnswerAttemptCount, m.IsApproved, m.LastLoginDate, u.LastActivityDate
    from aspnet_Users u join aspnet_Membership m on m.UserId = u.UserId where u.UserId = uid and not m.IsLockedOut;
end $$;

-- After a password check: counts failures within the window and locks the user out at the maximum;
-- a right password clears the count. 1 when the user is not found.
create function aspnet_Membership_UpdateUserInfo(ApplicationName text, UserName text, IsPasswordCorrect boolean,
  UpdateLastLoginActivityDate boolean, MaxInvalidPasswordAttempts integer, PasswordAttemptWindow integer,
  CurrentTimeUtc timestamp, LastLoginDate timestamp = null, LastActivityDate timestamp = null)
returns integer language plpgsql as $$
#variable_conflict use_variable
declare uid uuid := aspnet_UserId(ApplicationName, UserName);
begin
  if uid is null then return 1; end if;
  if IsPasswordCorrect then
    update aspnet_Membership m set FailedPasswordAttemptCount = 0, FailedPasswordAttemptWindowStart = '1754-01-01'
     where m.UserId = uid;
  else
    update aspnet_Membership m set
      FailedPasswordAttemptCount = case when CurrentTimeUtc > m.FailedPasswordAttemptWindowStart
        + PasswordAttemptWindow * interval '1 minute' then 1 else m.FailedPasswordAttemptCount + 1 end,
      FailedPasswordAttemptWindowStart = case when CurrentTimeUtc > m.FailedPasswordAttemptWindowStart
        + PasswordAttemptWindow * interval '1 minute' then CurrentTimeUtc else m.FailedPasswordAttemptWindowStart end
     where m.UserId = uid and not m.IsLockedOut;
    update aspnet_Membership m set IsLockedOut = true, LastLockoutDate = CurrentTimeUtc
     where m.UserId = uid and not m.IsLockedOut and m.FailedPasswordAttemptCount >= MaxInvalidPasswordAttempts;
  end if;
  if UpdateLastLoginActivityDate then
    update aspnet_Users u set LastActivityDate = LastActivityDate where u.UserId = uid;
    update aspnet_Membership m set LastLoginDate = LastLoginDate where m.UserId = uid;
  end if;
  return 0;
end $$;

-- Password retrieval (enablePasswordRetrieval): no row when locked out or when a given answer does not match.
create function aspnet_Membership_GetPassword(ApplicationName text, UserName text, MaxInvalidPasswordAttempts integer = null,
  PasswordAttemptWindow integer = null, CurrentTimeUtc timestamp = null, PasswordAnswer text = null)
returns table (Password text, PasswordFormat integer) language plpgsql as $$
#variable_conflict use_variable
begin
  return query select m.Password, m.PasswordFormat from aspnet_Membership m
   where m.UserId = aspnet_UserId(ApplicationName, UserName) and not m.IsLockedOut
     and (PasswordAnswer is null or lower(m.PasswordAnswer) = lower(PasswordAnswer));
end $$;

-- ChangePassword: 0 done, 1 user not found.
create function aspnet_Membership_SetPassword(ApplicationName text, UserName text, NewPassword text, PasswordSalt text,
  CurrentTimeUtc timestamp, PasswordFormat integer = 0)
returns integer language plpgsql as $$
#variable_conflict use_variable
begin
  update aspnet_Membership m set Password = NewPassword, PasswordSalt = PasswordSalt, PasswordFormat = PasswordFormat,
    LastPasswordChangedDate = CurrentTimeUtc where m.UserId = aspnet_UserId(ApplicationName, UserName);
  return case when found then 0 else 1 end;
end $$;

-- 0 done, 1 user not found, 3 wrong answer, 99 locked out.
create function aspnet_Membership_ResetPassword(ApplicationName text, UserName text, NewPassword text,
  MaxInvalidPasswordAttempts integer, PasswordAttemptWindow integer, PasswordSalt text, CurrentTimeUtc timestamp,
  PasswordFormat integer = 0, PasswordAnswer text = null)
returns integer language plpgsql as $$
#variable_conflict use_variable
declare m aspnet_Membership;
begin
  select * into m from aspnet_Membership x where x.UserId = aspnet_UserId(ApplicationName, UserName);
  if not found then return 1; end if;
  if m.IsLockedOut then return 99; end if;
  if PasswordAnswer is not null and lower(m.PasswordAnswer) is distinct from lower(PasswordAnswer) then return 3; end if;
  update aspnet_Membership x set Password = NewPassword, PasswordSalt = PasswordSalt, PasswordFormat = PasswordFormat,
    LastPasswordChangedDate = CurrentTimeUtc where x.UserId = m.UserId;
  return 0;
end $$;

-- UnlockUser: 0 done, 1 user not found. The failure counts start again.
create function aspnet_Membership_UnlockUser(ApplicationName text, UserName text)
returns integer language plpgsql as $$
#variable_conflict use_variable
begin
  update aspnet_Membership m set IsLockedOut = false, LastLockoutDate = '1754-01-01', FailedPasswordAttemptCount = 0,
    FailedPasswordAttemptWindowStart = '1754-01-01', FailedPasswordAnswerAttemptCount = 0,
    FailedPasswordAnswerAttemptWindowStart = '1754-01-01' where m.UserId = aspnet_UserId(ApplicationName, UserName);
  return case when found then 0 else 1 end;
end $$;

-- 0 done, 1 user not found, 7 e-mail taken (UniqueEmail).
create function aspnet_Membership_UpdateUser(ApplicationName text, UserName text, Email text = null, Comment text = null,
  IsApproved boolean = true, LastLoginDate timestamp = null, LastActivityDate timestamp = null,
  UniqueEmail boolean = false, CurrentTimeUtc timestamp = null)
returns integer language plpgsql as $$
#variable_conflict use_variable
declare uid uuid := aspnet_UserId(ApplicationName, UserName);
begin
  if uid is null then return 1; end if;
  if UniqueEmail and exists (select from aspnet_Membership m where m.UserId <> uid
    and m.ApplicationId = (select u.ApplicationId from aspnet_Users u where u.UserId = uid) and m.LoweredEmail = lower(Email))
    then return 7; end if;
  update aspnet_Users u set LastActivityDate = LastActivityDate where u.UserId = uid;
  update aspnet_Membership m set Email = Email, LoweredEmail = lower(Email), Comment = Comment, IsApproved = IsApproved,
    LastLoginDate = LastLoginDate where m.UserId = uid;
  return 0;
end $$;

-- Deletes the user's rows from the tables TablesToDeleteFrom names (1 membership, 2 roles; 4 profile and 8 web parts
-- have no tables here); the user itself goes once all four are asked for or nothing of it is left. NumTablesDeletedFrom
-- (the provider's output parameter) counts the tables deleted from.
create function aspnet_Users_DeleteUser(ApplicationName text, UserName text, TablesToDeleteFrom integer)
returns table (NumTablesDeletedFrom integer) language plpgsql as $$
declare uid uuid := aspnet_UserId($1, $2); n integer := 0; k integer;
begin
  if uid is not null then
    if $3 & 1 <> 0 then delete from aspnet_Membership m where m.UserId = uid; get diagnostics k = row_count; n := n + sign(k); end if;
    if $3 & 2 <> 0 then delete from aspnet_UsersInRoles ur where ur.UserId = uid; get diagnostics k = row_count; n := n + sign(k); end if;
    if $3 & 15 = 15 or not exists (select from aspnet_Membership m where m.UserId = uid)
      and not exists (select from aspnet_UsersInRoles ur where ur.UserId = uid) then
      delete from aspnet_Users u where u.UserId = uid; get diagnostics k = row_count; n := n + sign(k);
    end if;
  end if;
  return query select n;
end $$;

-- ---------------------------------------------------------------- roles (UserNames, RoleNames: comma lists)

create function aspnet_UsersInRoles_GetRolesForUser(ApplicationName text, UserName text)
returns table (RoleName text) language sql as $$
  select r.RoleName from aspnet_UsersInRoles ur join aspnet_Roles r on r.RoleId = ur.RoleId
   where ur.UserId = aspnet_UserId($1, $2) order by r.RoleName $$;

-- 1 in the role, 0 not, 2 user not found, 3 role not found.
create function aspnet_UsersInRoles_IsUserInRole(ApplicationName text, UserName text, RoleName text)
returns integer language plpgsql as $$
declare uid uuid := aspnet_UserId($1, $2); rid uuid := aspnet_RoleId($1, $3);
begin
  if uid is null then return 2; end if;
  if rid is null then return 3; end if;
  return case when exists (select from aspnet_UsersInRoles ur where ur.UserId = uid and ur.RoleId = rid) then 1 else 0 end;
end $$;

-- 0 done, 2 a user or role not found, 3 a user already in one of the roles.
create function aspnet_UsersInRoles_AddUsersToRoles(ApplicationName text, UserNames text, RoleNames text,
  CurrentTimeUtc timestamp = null)
returns integer language plpgsql as $$
declare uids uuid[]; rids uuid[];
begin
  select array_agg(aspnet_UserId($1, n)) into uids from unnest(string_to_array($2, ',')) n;
  select array_agg(aspnet_RoleId($1, n)) into rids from unnest(string_to_array($3, ',')) n;
  if array_position(uids, null) is not null or array_position(rids, null) is not null then return 2; end if;
  if exists (select from aspnet_UsersInRoles ur where ur.UserId = any(uids) and ur.RoleId = any(rids)) then return 3; end if;
  insert into aspnet_UsersInRoles (UserId, RoleId) select u, r from unnest(uids) u, unnest(rids) r;
  return 0;
end $$;

-- 0 done, 1 a user not found, 2 a role not found, 3 a user not in one of the roles.
create function aspnet_UsersInRoles_RemoveUsersFromRoles(ApplicationName text, UserNames text, RoleNames text)
returns integer language plpgsql as $$
declare uids uuid[]; rids uuid[];
begin
  select array_agg(aspnet_UserId($1, n)) into uids from unnest(string_to_array($2, ',')) n;
  select array_agg(aspnet_RoleId($1, n)) into rids from unnest(string_to_array($3, ',')) n;
  if array_position(uids, null) is not null then return 1; end if;
  if array_position(rids, null) is not null then return 2; end if;
  if exists (select from unnest(uids) u, unnest(rids) r
    where not exists (select from aspnet_UsersInRoles ur where ur.UserId = u and ur.RoleId = r)) then return 3; end if;
  delete from aspnet_UsersInRoles ur where ur.UserId = any(uids) and ur.RoleId = any(rids);
  return 0;
end $$;

-- 0 created, 1 already there.
create function aspnet_Roles_CreateRole(ApplicationName text, RoleName text) returns integer language plpgsql as $$
begin
  if aspnet_RoleId($1, $2) is not null then return 1; end if;
  insert into aspnet_Roles (ApplicationId, RoleName, LoweredRoleName)
  values (aspnet_Applications_CreateApplication($1), $2, lower($2));
  return 0;
end $$;

create function aspnet_Roles_RoleExists(ApplicationName text, RoleName text) returns integer language sql as $$
  select case when aspnet_RoleId($1, $2) is null then 0 else 1 end $$;

-- The roles the code checks and assigns; nothing in it creates them.
select aspnet_Roles_CreateRole('/', r) from unnest(array['Admin', 'Branch', 'Company', 'Student', 'Teacher']) r;
