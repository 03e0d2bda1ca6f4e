/*
 * Holds one Por_News in Data plus image, news and category lists. Only Data is created by the
 * constructor, so the three lists are null until a caller assigns them.
 */
using QuameTia;
using System.Collections.Generic;

public class PortalNewsModel
{
    public PortalNewsModel()
    {
        Data = new Por_News();
    }

    public QuameTia.Por_News Data { get; set; }

    public List<Por_NewsImage> ImageList { get; set; }

    public List<Por_News> NewsList { get; set; }

    public List<NewsCategory> CategoryList { get; set; }
}
