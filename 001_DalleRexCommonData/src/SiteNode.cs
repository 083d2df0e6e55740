/*
 * Site-type file node carrying logger family, phone number, serial number and site identifier
 * strings; from outside it is created through the static Create, which passes its own type to the
 * base factory.
 */
using System.IO;
using System.Resources;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{	
	public class SiteNode : BaseFileNode 
	{
        #region Protected methods
        protected SiteNode(string name, BaseNode parent) : base(ObjectType.Site, name, parent) 
		{
            // The four strings start as empty strings rather than null.
            LoggerFamily = "";
            PhoneNumber = "";
            SerialNumber = "";
            SiteID = "";
		}
		#endregion

        #region Service routines
        public static SiteNode Create(string name, BaseNode parent, bool isExpanded, FileInfo relatedfile)
        {
            return Create(typeof(SiteNode), name, parent, isExpanded, relatedfile) as SiteNode;
        }

        public string LoggerFamily { get; set; }
        public string PhoneNumber { get; set; }
        public string SerialNumber { get; set; }
        public string SiteID { get; set; }     
		#endregion
    }
}
