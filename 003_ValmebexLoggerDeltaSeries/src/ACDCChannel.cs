/*
 * Abstract channel that can be paired with a second ACDCChannel acting as its shadow, and can copy
 * its own configuration into that shadow. The constructor subscribes to the configuration's
 * IsShadowChannel field so that changes to it raise ShadowStatusChanged, and seeds the SMS message
 * type from GetDefaultSMSType. Assigning ShadowChannel raises property-change notifications and,
 * when the value differs, ShadowChannelChanged with the new and old channels. GetAllCommands
 * extends the base command list with alarm commands, alarm description commands and the shadow's
 * configuration command, so the shadow's settings are part of this channel's command set.
 */
using System;
using System.Resources;
using Valmebex.Logger.DeltaSeries.Commands;
using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries
{
    public abstract class ACDCChannel : Channel
    {
        /// <summary>
        /// NewChannel is null when the shadow is cleared, and OldChannel is null when a shadow is
        /// first assigned.
        /// </summary>
        public class ShadowChannelChangedEventArgs : EventArgs
        {
            public Channel NewChannel { get; set; }
            public Channel OldChannel { get; set; }

            public ShadowChannelChangedEventArgs(Channel newChannel, Channel oldChannel)
            {
                NewChannel = newChannel;
                OldChannel = oldChannel;
            }
        }

        private ACDCChannel m_ShadowChannel;

        public ACDCChannel(ChannelConfigCommand configCommand, ChannelIndex index
        )
            : base(configCommand, index)
        {
            // The handler is attached in the constructor, so every instance reports
            // IsShadowChannel field changes through ShadowStatusChanged.
            this.Configuration.IsShadowChannel.ValueChanged += new Fields.Field<bool?>.ValueChangedDelegate(IsShadowChannel_ValueChanged);
            // GetDefaultSMSType runs here, before the body of any derived constructor, so it must
            // not depend on state set there.
            this.Configuration.SMSMessageType.Value = this.GetDefaultSMSType();
            

        }

        #region Shadow
        
        /// <summary>
        /// Is this the shadow channel?
        /// </summary>
        public bool IsShadowChannel => this.GetIsShadowedChannel();

        /// <summary>
        /// IsShadowChannel delegates to this, so each subclass decides how shadow status is
        /// determined.
        /// </summary>
        public abstract bool GetIsShadowedChannel();

        /// <summary>
        /// Shadow channel of this channel.  If null, does not have a shadow channel.
        /// </summary>
        public ACDCChannel ShadowChannel
        {
            get { return m_ShadowChannel; }
            set
            {
                // The comparison is taken before the field is overwritten. Both PropertyChanged
                // notifications fire on every assignment, but ShadowChannelChanged fires only on a
                // real change: assigning the same channel twice gives four property notifications
                // and one typed event.
                bool changed = m_ShadowChannel != value;
                var oldChannel = m_ShadowChannel;
                m_ShadowChannel = value;
                OnPropertyChanged(nameof(ShadowChannel));
                OnPropertyChanged(nameof(HasShadowChannel));
                if (changed)
                    ShadowChannelChanged?.Invoke(this, new ShadowChannelChangedEventArgs(m_ShadowChannel, oldChannel));
            }
        }
               
        public override IEnumerable<DeltaCommand> GetAllCommands()
        {            
            // The cast requires the base implementation to return a List<DeltaCommand> at runtime;
            // any other sequence type throws InvalidCastException here.
            var all = (List<DeltaCommand>)base.GetAllCommands();
            all.AddRange(this.Alarm.GetAllCommands());            
            all.AddRange(this.GetAlarmDescriptionCommands());
            // Only the shadow's Configuration command is added, not its alarm or description
            // commands.
            if (this.ShadowChannel != null)
            {
                all.Add(this.ShadowChannel.Configuration);
            }
            return all;
        }

        /// <summary>
        /// Does this channel have a shadow channel?
        /// </summary>
        public bool HasShadowChannel => this.ShadowChannel != null;

        /// <summary>
        /// Mirrors this channel's configuration into the shadow channel
        /// </summary>
        public virtual void MirrorToShadowChannel()
        {
            // With no shadow assigned, mirroring does nothing.
            if (this.ShadowChannel != null)
            {
                // CopyFrom overwrites every setting, so the six settings the shadow keeps as its
                // own are captured first and written back after the copy. These are the log,
                // sample, min/max sample and SMS data intervals and the enabled and messaging
                // flags.
                TimeInterval shadowLogInterval = this.ShadowChannel.Configuration.LogInterval.Value;
                bool? shadowChSetting = this.ShadowChannel.Configuration.Enabled.Value;
                TimeInterval shadowSampInterval = this.ShadowChannel.Configuration.SampleInterval.Value;
                TimeInterval shadowMinSampInterval = this.ShadowChannel.Configuration.MinMaxSampleInterval.Value;
                TimeInterval shadowSMSInterval = this.ShadowChannel.Configuration.SMSDataInterval.Value;
                bool? shadowMsgOn = this.ShadowChannel.Configuration.MessagingEnabled.Value;
                this.ShadowChannel.Configuration.CopyFrom(this.Configuration);
                this.ShadowChannel.Configuration.LogInterval.Value = shadowLogInterval;
                this.ShadowChannel.Configuration.SampleInterval.Value = shadowSampInterval;
                this.ShadowChannel.Configuration.MessagingEnabled.Value = shadowMsgOn;
                this.ShadowChannel.Configuration.Enabled.Value = shadowChSetting;
                this.ShadowChannel.Configuration.SMSDataInterval.Value = shadowSMSInterval;
                this.ShadowChannel.Configuration.MinMaxSampleInterval.Value = shadowMinSampInterval;

                // IsShadowChannel is not among the restored values. Instead, RejectChanges is
                // called on that field of the shadow after the copy.
                this.ShadowChannel.Configuration.IsShadowChannel.RejectChanges();
                
            }
        }
        
        private void IsShadowChannel_ValueChanged(object sender, ValueChangedEventsArgs<bool?> e)
        {
            // Reading .Value throws InvalidOperationException if the field is changed to null.
            InvokeShadowStatusChanged(e.NewValue.Value);
        }

        private void InvokeShadowStatusChanged(bool newValue)
        {
            // Subscribers receive EventArgs.Empty with no value, so they must query the channel
            // for its current status.
            if (this.ShadowStatusChanged != null)
                this.ShadowStatusChanged(this, EventArgs.Empty);

        }

        #region Events

        public event EventHandler ShadowStatusChanged;
        public event EventHandler<ShadowChannelChangedEventArgs> ShadowChannelChanged;

        #endregion


        #endregion

    }
}
