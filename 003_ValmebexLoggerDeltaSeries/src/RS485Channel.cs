/*
 * Serial channel that exposes four measurement commands (depth, flow, temperature and velocity),
 * each with its own alarm, on top of a DopplerSensorCommand configuration. Only one of the four
 * alarms is the channel's Alarm at a time; SetAlarmToDisplay switches it and raises a property
 * change. GetAllCommands appends the four measurement commands, every alarm's commands and the
 * four alarm description commands to the base channel's commands. GetCommands returns that same
 * set whatever arguments it gets. Alarm descriptions are refreshed from AlarmString.dataalarm each
 * time they are requested, so edited wording is picked up on the next command build.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Represents an RS485 serial channel on a Delta Series device.
    /// </summary>
    public class RS485Channel : Channel, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// The setters are public, and GetAllCommands adds whatever is assigned here, including
        /// null.
        /// </summary>
        public DopplerDepthCommand DepthCommand { get; set; }
        public DopplerFlowCommand FlowCommand { get; set; }
        public DopplerTemperatureCommand TemperatureCommand { get; set; }
        public DopplerVelocityCommand VelocityCommand { get; set; }
        
        /// <summary>
        /// GetDataChannels hands out this list itself rather than a copy.
        /// </summary>
        List<DataChannelBase> m_DataSourceChannels = new List<DataChannelBase>();
        
        public Alarm DepthAlarm { get; set; }
        public Alarm FlowAlarm { get; set; }
        public Alarm TemperatureAlarm { get; set; }
        public Alarm VelocityAlarm { get; set; }

        /// <summary>
        /// Represents an RS485 serial channel on a Delta Series device.
        /// </summary>        
        public RS485Channel(ChannelIndex index)
            : base(new DopplerSensorCommand(index.ChannelNumber, "#", "d"), index)
        {

            // The four measurement commands are created fresh and carry no reference to this
            // channel's index.
            this.DepthCommand = new DopplerDepthCommand();
            this.FlowCommand = new DopplerFlowCommand();
            this.TemperatureCommand = new DopplerTemperatureCommand();
            this.VelocityCommand = new DopplerVelocityCommand();

            // The alarm indexes are fixed and do not use the constructor's index, so every
            // instance builds alarms with the same four ChannelIndex values. Flow and velocity
            // share number 1 and differ only in the last argument.
            var subAlarmType = SubChannel.Alarm;

            var chType = ChannelType.SerialChannel;
            DepthAlarm = new Alarm(new ChannelIndex(3, chType, subAlarmType, false));
            FlowAlarm = new Alarm(new ChannelIndex(1, chType, subAlarmType, true));
            TemperatureAlarm = new Alarm(new ChannelIndex(2, chType, subAlarmType, false));
            VelocityAlarm = new Alarm(new ChannelIndex(1, chType, subAlarmType, false));

            // The depth alarm is shown until SetAlarmToDisplay picks another.
            this.Alarm = DepthAlarm;
        }
                
        private AlarmFunction m_subAlarmFunction;

        public override IEnumerable<DeltaCommand> GetAlarmDescriptionCommands()
        {
            // Descriptions are refreshed first so the returned commands carry the current
            // dataalarm texts. The array order is depth, flow, temperature, velocity.
            SetAlarmDescriptions();
            return new DeltaCommand[] { DepthAlarm.AlarmDescriptions, FlowAlarm.AlarmDescriptions, 
                TemperatureAlarm.AlarmDescriptions, VelocityAlarm.AlarmDescriptions };
        }

        
        public void SetAlarmDescriptions()
        {
            // All four alarms take their high and low wording from dataalarm; only the channel
            // description literal differs.
            this.DepthAlarm.AlarmDescriptions.ChannelDescription = "Depth";
            this.DepthAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            this.DepthAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;
            
            this.FlowAlarm.AlarmDescriptions.ChannelDescription = "Flow";
            this.FlowAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            this.FlowAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;

            this.TemperatureAlarm.AlarmDescriptions.ChannelDescription = "Temperature";
            this.TemperatureAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            this.TemperatureAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;

            this.VelocityAlarm.AlarmDescriptions.ChannelDescription = "Velocity";
            this.VelocityAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            this.VelocityAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;
        }
                
        public override IEnumerable<DataChannelBase> GetDataChannels()
        {
            return this.m_DataSourceChannels;
        }

        public override IEnumerable<DeltaCommand> GetAllCommands()
        {
            var serialCommands = new List<DeltaCommand>();
            serialCommands.Add(this.DepthCommand);
            serialCommands.Add(this.FlowCommand);
            serialCommands.Add(this.TemperatureCommand);
            serialCommands.Add(this.VelocityCommand);
            serialCommands.AddRange(this.DepthAlarm.GetAllCommands());
            serialCommands.AddRange(this.FlowAlarm.GetAllCommands());
            serialCommands.AddRange(this.TemperatureAlarm.GetAllCommands());
            serialCommands.AddRange(this.VelocityAlarm.GetAllCommands());
            serialCommands.AddRange(this.GetAlarmDescriptionCommands());

            // Base commands come first, followed by the serial ones. Concat is lazy, so the base
            // sequence is enumerated only when the result is. The total is the base count plus 4
            // measurement commands, the four alarms' commands and 4 description commands.
            var commands = base.GetAllCommands();
            return commands.Concat(serialCommands);

        }
        public override IEnumerable<DeltaCommand> GetCommands(CommandProviderArgs args)
        {
            // The arguments are ignored, so every request gets the full command set.
            return GetAllCommands();
        }
        public void SetAlarmToDisplay(SerialChannelDescription chDescription)
        {
            // A value outside these four cases leaves Alarm unchanged but still raises the
            // property change.
            switch (chDescription)
            {
                case SerialChannelDescription.Depth:
                    this.Alarm = DepthAlarm;                    
                    break;
                case SerialChannelDescription.Flow:
                    this.Alarm = FlowAlarm;                    
                    break;
                case SerialChannelDescription.Temperature:
                    this.Alarm = TemperatureAlarm;                    
                    break;
                case SerialChannelDescription.Velocity:
                    this.Alarm = VelocityAlarm;                    
                    break;
            }
            OnPropertyChanged(nameof(this.Alarm));
        }
        /// <summary>
        /// The clone is a fresh channel on the same index. Commands and alarms are rebuilt with
        /// their defaults rather than copied from this instance.
        /// </summary>
        public object Clone()
        {
            return new RS485Channel(this.ChannelIndex);
        }
        /// <summary>
        /// This is fixed display text, the same for every RS485 channel regardless of index.
        /// </summary>
        public override string ToString()
        {
            return "RS485 Serial Channel";
        }
    }
}
