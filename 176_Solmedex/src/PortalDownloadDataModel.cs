/*
 * Holds Por_DownloadGroup and Por_Download lists, both created empty. The class itself does not
 * place downloads under their groups.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalDownloadDataModel
{
    public PortalDownloadDataModel()
    {
        GroupList = new List<Por_DownloadGroup>();

        DownloadList = new List<Por_Download>();
    }

    public List<QuameTia.Por_DownloadGroup> GroupList { get; set; }

    public List<QuameTia.Por_Download> DownloadList { get; set; }
}
