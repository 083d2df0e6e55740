/*
 * Carries three strings describing a selectable file entry (a format, a name and an extension),
 * each readable and writable through a property. NativeList.Find matches entries on Format by
 * exact, case-sensitive string comparison.
 */
namespace DalleRex.PlugIn
{
    public class FileSelectInfo
    {
        private string mstrFormat;
        private string mstrName;
        private string mstrExt;

        public FileSelectInfo(string astrFormat, string astrName, string astrExt)
        {
            mstrFormat = astrFormat;
            mstrName = astrName;
            mstrExt = astrExt;
        }

        /// <summary>
        /// Copy constructor: it reads the three values through the source's properties, so a null
        /// source throws NullReferenceException. NativeItem uses it to copy entries returned by
        /// plug-ins.
        /// </summary>
        public FileSelectInfo(FileSelectInfo aobjInfo)
        {
            mstrFormat = aobjInfo.Format;
            mstrName = aobjInfo.Name;
            mstrExt = aobjInfo.Ext;
        }

        public string Format
        {
            get
            {
                return mstrFormat;
            }
            set
            {
                mstrFormat = value;
            }
        }

        public string Name
        {
            get
            {
                return mstrName;
            }
            set
            {
                mstrName = value;
            }
        }

        public string Ext
        {
            get
            {
                return mstrExt;
            }
            set
            {
                mstrExt = value;
            }
        }
    }
}
