/*
 * Holds one room recording's id, name, URL path and duration text.
 */
namespace ProxyService.Code
{
    public class ACRecording
    {
        public long RecId { get; set; }
        public string Name { get; set; }
        public string UrlPath { get; set; }
        public string Duration { get; set; }
    }
}
