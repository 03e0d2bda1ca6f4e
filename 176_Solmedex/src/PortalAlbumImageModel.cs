using QuameTia;
using System.Collections.Generic;

public class PortalAlbumImageModel
{
    public PortalAlbumImageModel()
    {
        // The album starts as a new object and the image list starts empty.
        Data = new Por_Album();
        ImageList = new List<Por_AlbumImage>();
    }

    public QuameTia.Por_Album Data { get; set; }
    public List<Por_AlbumImage> ImageList { get; set; }
}
