/*
 * An ArrayList typed to IPlugInForm, pre-filled with one null slot per form ID so forms can be
 * stored and read by index.
 */
using System;
using System.Collections;

namespace DalleRex.PlugIn
{
    public class PlugInFormsList : ArrayList
    {
        public const int CF_SHOW_HIDDEN = 0x1000;

        /// <summary>
        /// Capacity is one above the slot count: 3 forms give capacity 4 and Count 3, all null.
        /// </summary>
        public PlugInFormsList(int iNumForms) : base(iNumForms + 1)
        {
            for (int i = 0; i < iNumForms; i++ )
            {
                //init for saver
                this.Add(null);
            }
        }

        /// <summary>
        /// Hides the untyped indexer; reading casts, so a non-form object stored through the base
        /// ArrayList surfaces as InvalidCastException.
        /// </summary>
        public new IPlugInForm this[int index]
        {
            get
            {
                return((IPlugInForm) base[index]);
            }
            set
            {
                base[index] = value;
            }
        }

        public int Add(IPlugInForm objPlugInForm)
        {
            return(base.Add(objPlugInForm));
        }

        public void Insert(int index, IPlugInForm objPlugInForm)
        {
            base.Insert(index, objPlugInForm);
        }

        public void Remove(IPlugInForm objPlugInForm)
        {
            base.Remove(objPlugInForm);
        }

        public bool Contains(IPlugInForm objPlugInForm)
        {
            return(base.Contains(objPlugInForm));
        }
    }
}
