/*
 * A copied file-select entry paired with the plug-in that reported it.
 */
namespace DalleRex.PlugIn
{
    public class NativeItem : FileSelectInfo
    {
        public readonly IPlugBI Plug;

        public NativeItem(FileSelectInfo aobjInfo, IPlugBI aobjPlug) : base(aobjInfo)
		{
            Plug = aobjPlug;
		}
	}
}
