/*
 * Typed CollectionBase of NativeItem entries. IssueBuild rebuilds the list by asking the host to
 * run a command, then flattens each answering plug-in's ArgOut list of FileSelectInfo into
 * NativeItems tagged with that plug-in. Find then looks entries up by format.
 */
using System;
using System.Collections;
using System.Resources;
using System.Reflection;

namespace DalleRex.PlugIn
{
	/// <summary>
	/// Summary description for NativeList.
	/// </summary>
	public class NativeList : CollectionBase
	{
        private System.Resources.ResourceManager resourceManager = new ResourceManager("DalleRex.PlugIn.Language",
                                                            Assembly.GetExecutingAssembly());
		public NativeList()
		{
		}

		public void Add(NativeItem aobjItem)
		{
			List.Add(aobjItem);
		}

		public void Remove(int aintIndex)
		{
			// Indices outside 0..Count-1 raise IndexOutOfRangeException here rather than the
			// ArgumentOutOfRangeException that List.RemoveAt raises.
			if (aintIndex > Count - 1 || aintIndex < 0)
				throw(new IndexOutOfRangeException());
			
			List.RemoveAt(aintIndex); 
		}

		public NativeItem Item(int aintIndex)
		{
			return ((NativeItem)List[aintIndex]);
		}

        public void IssueBuild(IPlugBI aobjPlug, IHostBI aobjHost, string astrGroup, string astrCmd)
        {
            try
            {
                ArrayList alRetList = null;

                // Cleared first, so a failed or unanswered query leaves the list empty rather than
                // holding the previous build.
                this.Clear();

                // The PlugCmd constructor lower-cases astrCmd, so a null command throws inside the
                // try and is wrapped like any other failure.
                if (aobjHost.ExecuteReturn(new PlugCmd(aobjPlug, astrGroup, astrCmd, null), out alRetList))
                {
                    foreach (PlugCmd objPlugCmd in alRetList)
                    {
                        // Answers with no output are skipped.
                        if (objPlugCmd.ArgOut != null)
                        {
                            // ArgOut must be an ArrayList of FileSelectInfo; any other type throws
                            // InvalidCastException, which the catch wraps.
                            foreach (FileSelectInfo objInfo in (ArrayList)objPlugCmd.ArgOut)
                            {
                                this.Add(new NativeItem(objInfo, objPlugCmd.DestPlug));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure, including a null host, is rethrown as NativeListException with a
                // localized message and the original as inner exception.
                throw new NativeListException(resourceManager.GetString("srErrorBuildingList"), e);
            }
        }

        public NativeItem Find(string astrFormat)
        {
            NativeItem objItem = null;

            if (this.Count > 0)
            {
                foreach (NativeItem i in this.List)
                {
                    // Exact, case-sensitive match; the first match wins, and null is returned when
                    // none matches or the list is empty.
                    if (i.Format == astrFormat)
                    {
                        objItem = i;
                        break;
                    }
                }
            }

            return (objItem);
        }
	}
}
