/*
 * Base class for a site's channel that owns its alarm, its configuration command and its index,
 * and hands out DeltaCommands on request. GetCommands picks commands by the requested phase.
 * GetAllCommands lists the channel's commands and drives AcceptAllChanges and RejectAllChanges.
 * Subclasses supply the data channels and alarm description commands.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Stores configuration of a site's channel
    /// </summary>
    public abstract class Channel : INotifyPropertyChanged, ICommandProvider
    {
        #region Public Fields

        public string CustomName { get; set; }

        public Alarm Alarm { get; protected set; }

        /// <summary>
        /// Used to determine if there is a parent/child relationship.
        /// </summary>
        public Channel ParentChannel { get; set; }

        #endregion Public Fields

        protected ChannelIndex ChannelIndex;

        /// <summary>
        /// Holds the same index as the protected ChannelIndex field; both are set once in the
        /// constructor, and Index reads this copy.
        /// </summary>
        private ChannelIndex m_index;

        protected string SendPrefix = "";

        protected string ReceivePrefix = "";

        private bool m_AutoAdjustIntervals = true;

        private ChannelConfigCommand m_ConfigurationCommand;

        public ChannelIndex Index { get { return m_index; } }

        public Channel(ChannelConfigCommand configCommand, ChannelIndex index)
        {
            // The alarm is bound to the same index as the channel and can be replaced only through
            // the protected setter.
            Alarm = new Alarm(index);
            m_ConfigurationCommand = configCommand;
            m_index = index;
            ChannelIndex = index;
        }

        protected virtual MessageTypeCode GetDefaultSMSType()
        {
            return MessageTypeCode.OffOnDemand;
        }

        /// <summary>
        /// Configuration for this site, including (where applicable) thresholds,
        /// maximum, minimum, rate of change and other values whose devices are
        /// responsible for defaulting.
        /// </summary>
        public ChannelConfigCommand Configuration
        {
            get { return m_ConfigurationCommand; }
        }

        public abstract IEnumerable<DataChannelBase> GetDataChannels();

        public virtual IEnumerable<DeltaCommand> GetAllCommands()
        {
            // Only the configuration command is listed here; overrides that add commands also
            // widen what AcceptAllChanges and RejectAllChanges reach.
            return new List<DeltaCommand>() { Configuration };
        }

        public virtual IEnumerable<DeltaCommand> GetCommands(CommandProviderArgs args)
        {
            switch (args.Phase)
            {
                    // phase 0 is default configuration
                case CommandPhase.Configuration:
                    return new DeltaCommand[] { Configuration };
                case CommandPhase.Alarm:
                    {
                        // Alarm commands are produced only when HasModem.Value is true; otherwise
                        // control breaks out to the empty result.
                        if (args.Config.LoggerInformation.HasModem.Value == true)
                        {
                            return Alarm.GetCommands(args);
                        }
                    }
                    break;
            }

            // what the heck are you asking for anyway?
            return new DeltaCommand[0];
        }

        public void AcceptAllChanges()
        {
            foreach (DeltaCommand command in GetAllCommands())
            {
                command.AcceptChanges();
            }
        }

        public void RejectAllChanges()
        {
            foreach (DeltaCommand command in GetAllCommands())
            {
                command.RejectChanges();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means the null check and the invoke see the same handler
            // list even if a subscriber detaches in between.
            var temp = PropertyChanged;
            if (temp != null)
            {
                temp.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public abstract IEnumerable<DeltaCommand> GetAlarmDescriptionCommands();
    }
}
