namespace QuameTia
{
    /// <summary>
    /// Online class server of a class (Edu_Class.Class_Online, 0 = not online) and of its room (Edu_OnlineClass.OnlineClass_Type).
    /// </summary>
    public enum OnlineClassKinds
    {
        SkyRoom = 1,
        AdobeConnect = 2,
        BigBlueButton = 3
    }
}
