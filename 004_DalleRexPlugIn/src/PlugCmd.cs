/*
 * A command passed between plug-ins through the host. It carries the source plug-in, a target ID,
 * a lower-cased command name and an input argument; once handled, it also carries an output
 * argument and the answering plug-in. NativeList.IssueBuild reads ArgOut and DestPlug from
 * commands returned by IHostBI.ExecuteReturn.
 */
using System;

namespace DalleRex.PlugIn
{
    /// <summary>
    /// Summary description for PlugCmd.
    /// </summary>
    public class PlugCmd
    {
        private IPlugBI						mobjSrcPlug;
        private string						mstrTargetID;
        private string						mstrCmd;
        private object						mobjArgIn;
        private object						mobjArgOut;
        private IPlugBI						mobjDestPlug;

        public PlugCmd(IPlugBI aobjSrcPlug, string astrTargetID, string astrCmd, object aobjArgIn)
        {
            mobjSrcPlug = aobjSrcPlug;
            mstrTargetID = astrTargetID;
            // Lower-cased with the current culture, so handlers see names such as
            // "applyproperties" in lower case; a null command throws NullReferenceException.
            mstrCmd = astrCmd.ToLower();
            //Save the Input Params
            mobjArgIn = aobjArgIn;
            // Output and destination start empty; a handler fills them in.
            mobjArgOut = null;
            mobjDestPlug = null;
        }

        public IPlugBI SrcPlug
        {
            get
            {
                return mobjSrcPlug;
            }
        }

        public string TargetID
        {
            get
            {
                return mstrTargetID;
            }
        }

        public string Cmd
        {
            get
            {
                return mstrCmd;
            }
        }

        public object ArgIn
        {
            get
            {
                return mobjArgIn;
            }
            set
            {
                mobjArgIn = value;
            }
        }

        public object ArgOut
        {
            get
            {
                return mobjArgOut;
            }
            set
            {
                mobjArgOut = value;
            }
        }

        public IPlugBI DestPlug
        {
            get
            {
                return mobjDestPlug;
            }
            set
            {
                mobjDestPlug = value;
            }
        }

        /// <summary>
        /// The clone holds the same ArgIn, ArgOut and plug-in references as this command; Cmd is
        /// already lower case, so passing it through the constructor again leaves it unchanged.
        /// </summary>
        public PlugCmd Clone()
        {
            PlugCmd objClone = new PlugCmd(this.SrcPlug, this.TargetID, this.Cmd, this.ArgIn);

            objClone.ArgOut = this.ArgOut;
            objClone.DestPlug = this.DestPlug;

            return objClone;
        }

        /// <summary>
        /// Produces text such as: Command 'refresh' from [A] to [?], where ? stands for a null
        /// plug-in.
        /// </summary>
        public override string ToString()
        {
            string strPlugCmd = "Command '" + this.Cmd + "' from [";

            if (SrcPlug == null)
            {
                strPlugCmd += "?";
            }
            else
            {
                strPlugCmd += SrcPlug.PlugID;
            }

            strPlugCmd += "] to [";

            if (DestPlug == null)
            {
                strPlugCmd += "?";
            }
            else
            {
                strPlugCmd += DestPlug.PlugID;
            }

            strPlugCmd += "]";

            return strPlugCmd;
        }
    }
}
