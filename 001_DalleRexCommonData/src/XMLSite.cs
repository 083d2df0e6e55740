namespace DalleRex.CommonData
{
    /// <summary>
    /// SiteSettings describes a Site offered in a given System object with  
    /// specific key to the File System in operation.
    /// </summary>
    public class XMLSite
    {
    }
}
