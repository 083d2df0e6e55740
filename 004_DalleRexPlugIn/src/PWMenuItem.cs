/*
 * Small types plug-ins use to contribute UI: a form position record, property-apply event data,
 * menu and context-menu items tagged with their source plug-in, context-click event data and a
 * toolbar. PWContextMenuItem extends PWMenuItem, adding the object type it applies to and its own
 * click delegate.
 */
using System;
using System.Windows.Forms;
using DalleRex.CommonData;

namespace DalleRex.PlugIn
{
	public class PlugInFormPosition
	{
		public string Name = "";
		public int Left;
		public int Top;
		public int Width;
		public int Height; 
		public FormWindowState WindowState;
		
		public PlugInFormPosition(string strName, int iLeft, int iTop, int iWidth, int iHeight, FormWindowState eWindowState)
		{
			Name = strName;
			Left = iLeft;
			Top = iTop;
			Width = iWidth;
			Height = iHeight;
			WindowState = eWindowState;
		}
	}

    public class PlugInPropertiesEventArgs : EventArgs
    {
        public readonly IPlugBI SourcePlugIn;
        public readonly PWTabPage PWTabPageControl;

        public PlugInPropertiesEventArgs(IPlugBI objSourcePlugIn, PWTabPage objPropertyPageControl)
        {
            SourcePlugIn = objSourcePlugIn;
            PWTabPageControl = objPropertyPageControl;
        }
    }

    public class PWMenuItem : MenuItem
    {
        public readonly IPlugBI SourcePlugIn;
        public readonly string Title = "";

        /// <summary>
        /// Chains to the full constructor with no click handler.
        /// </summary>
        public PWMenuItem(string a_strMenuItem, string a_strTitle, IPlugBI a_objSourcePlugIn) : 
            this (a_strMenuItem, a_strTitle, a_objSourcePlugIn, null)
        {
        }

        /// <summary>
        /// The text and handler go to MenuItem's own constructor; a null handler leaves the item
        /// without a click subscriber.
        /// </summary>
        public PWMenuItem(string a_strMenuItem, string a_strTitle, IPlugBI a_objSourcePlugIn, System.EventHandler a_onClick)
            :
            base (a_strMenuItem, a_onClick)
        {
            SourcePlugIn = a_objSourcePlugIn;
            Title = a_strTitle;
        }
    }

    public class PWContextMenuClickedEventArgs : EventArgs
    {
        public readonly PWObject PWObject;

        public PWContextMenuClickedEventArgs(PWObject objPWObject)
        {
            PWObject = objPWObject;
        }
    }

    public class PWContextMenuItem : PWMenuItem
    {
        /// <summary>
        /// Every constructor ends in the five-argument one, which assigns all three fields, so
        /// these initial values are always replaced.
        /// </summary>
        public readonly ObjectType ObjectType = ObjectType.CONTEXT_MENU_ALL;
        public readonly bool OldStyleTrigger = true;
        /// <summary>
        /// Shares its name with MenuItem's Click event and hides it through this type; the base is
        /// given a null handler, so nothing here connects this delegate to the menu's own click.
        /// </summary>
        public readonly PWContextMenuClickedEventHandler Click;

        public PWContextMenuItem(string a_strMenuItem, ObjectType eObjectType, IPlugBI a_objSourcePlugIn) : 
            this (a_strMenuItem, eObjectType, a_objSourcePlugIn, null)
        {
        }

        /// <summary>
        /// OldStyleTrigger defaults to true.
        /// </summary>
        public PWContextMenuItem(string a_strMenuItem, ObjectType eObjectType, IPlugBI a_objSourcePlugIn, PWContextMenuClickedEventHandler a_onClick) :
            this(a_strMenuItem, eObjectType, a_objSourcePlugIn, a_onClick, true)
        {
        }
        /// <summary>
        /// The PWMenuItem title is left empty and no base click handler is passed.
        /// </summary>
        public PWContextMenuItem(string a_strMenuItem, ObjectType eObjectType, IPlugBI a_objSourcePlugIn, PWContextMenuClickedEventHandler a_onClick, bool bOldStyleTrigger) :
            base(a_strMenuItem, "", a_objSourcePlugIn, null)
        {
            ObjectType = eObjectType;
            Click = a_onClick;
            OldStyleTrigger = bOldStyleTrigger;
        }
    }

    /// <summary>
    /// A ToolStrip with no added behaviour; it gives plug-in toolbars their own type.
    /// </summary>
    public class PWToolBar : ToolStrip
    {
        public PWToolBar()
            : base()
		{
		}
    }
}
