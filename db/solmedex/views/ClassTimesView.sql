-- A class's weekly times (ordered by DayID).
create view ClassTimesView as
  select ct.ClassCode, ct.SchoolID, ct.DayID, ct.DayName, ct.TimeName, ct.RoomName from ClassTimes ct;
