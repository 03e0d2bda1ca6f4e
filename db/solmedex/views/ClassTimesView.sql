-- A class's weekly times (ordered by DayID).
create view ClassTimesView as
  select ct.ClassCode, ct.SchoolID, ct.DayID, ct.DayName, ct.TimeName, ct.RoomName from ClassTimes ct;

-- Students_RegInvoice: the class's times and rooms by day (DayID 1 Saturday ... 7 Friday).
create function GetClassTimeForPrint(ClassCode int, SchoolID uuid)
returns table (DayID int, DayName text, TimeName text, RoomName text) language sql as $$
  select t.DayID, t.DayName, t.TimeName, t.RoomName from ClassTimesView t where t.ClassCode = $1 and t.SchoolID = $2
  order by t.DayID
$$;
