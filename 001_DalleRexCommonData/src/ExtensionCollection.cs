using System;
using System.Collections;
using System.Linq;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ExtensionCollection.
	/// </summary>
	public partial class ExtensionCollection
	{
        /// <summary>
        /// Keyed by extension with its leading dot; it holds Extension subclasses.
        /// </summary>
        private Hashtable tcollections = new Hashtable();

        #region Accessors
        // Indexer[] accessor version fo accessing the Hashtable
        public Extension this[string s]
        {
            set { tcollections[s] = value; }
            get { return (Extension)(tcollections[s]); }
        }
        #endregion

        /// <summary>
        /// True when any stored event entry's extension equals the text given; entries are stored
        /// without the dot, so pass text without one.
        /// </summary>
        public Boolean isEventExtension(string extension) { return this.tcollections.Values.OfType<ExtensionEvent>().Any(xe => xe.extension == extension); }
    }
}
