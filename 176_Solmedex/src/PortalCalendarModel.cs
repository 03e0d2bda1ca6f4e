using QuameTia;
using System.Collections.Generic;

public class PortalCalendarModel
{
    public PortalCalendarModel()
    {
        // The calendar item starts as a new object and the calendar list starts empty.
        Data = new Por_EduCalendar();
        CalendarList = new List<Por_EduCalendar>();
    }

    public QuameTia.Por_EduCalendar Data { get; set; }
    public List<Por_EduCalendar> CalendarList { get; set; }
}
