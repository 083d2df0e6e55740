/*
 * Models one Modbus channel that carries five measurements (velocity, flow, cumulative total,
 * pressure and temperature), each with its own alarm and its own data channel. The alarms and data
 * channels share the ChannelIndex numbers 1 to 5 in that order, and the data channels take their
 * enabled flags, units, description and intervals from the channel's ModbusCommand configuration.
 * The inherited Alarm property holds the single alarm currently shown, picked through
 * SetAlarmToDisplay. GetAllCommands gathers the base commands, then every alarm's commands, then
 * the five description commands, which are refreshed on each request.
 */
using Valmebex.Logger.DeltaSeries.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valmebex.Logger.DeltaSeries
{
    public class ModbusChannel : Channel, ICloneable
    {
        public Alarm VelocityAlarm
        {
            get;
            set;
        }
        public Alarm FlowAlarm
        {
            get;
            set;
        }
        public Alarm CumulativeTotalAlarm
        {
            get;
            set;
        }
        public Alarm PressureAlarm
        {
            get;
            set;
        }
        public Alarm TemperatureAlarm
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the five data channels in index order 1 to 5; GetDataChannels hands out this list
        /// itself.
        /// </summary>
        List<DataChannelBase> m_DataSourceChannels = new List<DataChannelBase>();

        /// <summary>
        /// The base gets a new ModbusCommand for this channel number, and the data channels below
        /// read their settings from Configuration.
        /// </summary>
        public ModbusChannel( ChannelIndex index )
            : base(new ModbusCommand(index.ChannelNumber, "#", "d"), index)
        {
            VelocityAlarm = new Alarm(new ChannelIndex(1, ChannelType.Modbus, SubChannel.TableRecorder, false));
            FlowAlarm = new Alarm(new ChannelIndex(2, ChannelType.Modbus, SubChannel.TableRecorder, false));
            CumulativeTotalAlarm = new Alarm(new ChannelIndex(3, ChannelType.Modbus, SubChannel.TableRecorder, false));
            PressureAlarm = new Alarm(new ChannelIndex(4, ChannelType.Modbus, SubChannel.TableRecorder, false));
            TemperatureAlarm = new Alarm(new ChannelIndex(5, ChannelType.Modbus, SubChannel.TableRecorder, false));

            // Velocity is the alarm displayed until SetAlarmToDisplay picks another.
            this.Alarm = VelocityAlarm;


            // The casts to ModbusCommand assume Configuration is a ModbusCommand, as the one given
            // to the base constructor is; each data channel takes its own enabled flag from it.
            DataChannelBase velocityChannel = new FieldObservingDataChannel(new ChannelIndex(1, ChannelType.Modbus, SubChannel.TableRecorder, false),
                ModbusChannelDescription.Velocity.ToString(), DalleRex.CommonData.ReadingsTypeEnum.Average, ((ModbusCommand)Configuration).IsVelocityEnabled,
                Configuration.UnitsEnum, Configuration.ChannelDescriptionEnum,
                Configuration.LogInterval, Configuration.SampleInterval);

            m_DataSourceChannels.Add(velocityChannel);

            DataChannelBase flowChannel = new FieldObservingDataChannel(new ChannelIndex(2, ChannelType.Modbus, SubChannel.TableRecorder, false),
                ModbusChannelDescription.Flow.ToString(), DalleRex.CommonData.ReadingsTypeEnum.Average, ((ModbusCommand)Configuration).IsFlowEnabled,
                Configuration.UnitsEnum, Configuration.ChannelDescriptionEnum,
                Configuration.LogInterval, Configuration.SampleInterval);

            m_DataSourceChannels.Add(flowChannel);

            DataChannelBase cummulativeTotalChannel = new FieldObservingDataChannel(new ChannelIndex(3, ChannelType.Modbus, SubChannel.TableRecorder, false),
                "Cumulative Total", DalleRex.CommonData.ReadingsTypeEnum.Average, ((ModbusCommand)Configuration).IsCumulativeTotalEnabled,
                Configuration.UnitsEnum, Configuration.ChannelDescriptionEnum,
                Configuration.LogInterval, Configuration.SampleInterval);

            m_DataSourceChannels.Add(cummulativeTotalChannel);

            DataChannelBase pressureChannel = new FieldObservingDataChannel(new ChannelIndex(4, ChannelType.Modbus, SubChannel.TableRecorder, false),
                ModbusChannelDescription.Pressure.ToString(), DalleRex.CommonData.ReadingsTypeEnum.Average, ((ModbusCommand)Configuration).IsPressureEnabled,
                Configuration.UnitsEnum, Configuration.ChannelDescriptionEnum,
                Configuration.LogInterval, Configuration.SampleInterval);

            m_DataSourceChannels.Add(pressureChannel);

            DataChannelBase temperatureChannel = new FieldObservingDataChannel(new ChannelIndex(5, ChannelType.Modbus, SubChannel.TableRecorder, false),
                ModbusChannelDescription.Temperature.ToString(), DalleRex.CommonData.ReadingsTypeEnum.Average, ((ModbusCommand)Configuration).IsTemperatureEnabled,
                Configuration.UnitsEnum, Configuration.ChannelDescriptionEnum,
                Configuration.LogInterval, Configuration.SampleInterval);

            m_DataSourceChannels.Add(temperatureChannel);
        }

        /// <summary>
        /// Rewrites the channel, high-state and low-state texts of all five alarms. It runs on
        /// every GetAlarmDescriptionCommands call, so edits made elsewhere to these descriptions
        /// are overwritten before they are sent.
        /// </summary>
        public void SetAlarmDescriptions()
        {
            PressureAlarm.AlarmDescriptions.ChannelDescription = "Pressure";
            PressureAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            PressureAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;

            FlowAlarm.AlarmDescriptions.ChannelDescription = "Flow";
            FlowAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            FlowAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;

            CumulativeTotalAlarm.AlarmDescriptions.ChannelDescription = "Cumulative Total";
            CumulativeTotalAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            CumulativeTotalAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;

            TemperatureAlarm.AlarmDescriptions.ChannelDescription = "Temperature";
            TemperatureAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            TemperatureAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;

            VelocityAlarm.AlarmDescriptions.ChannelDescription = "Velocity";
            VelocityAlarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            VelocityAlarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;
        } 

        /// <summary>
        /// An enum value outside the five cases leaves Alarm unchanged, but the property change is
        /// still raised.
        /// </summary>
        public void SetAlarmToDisplay(ModbusChannelDescription chDescription)
        {
            switch (chDescription)
            {
                case ModbusChannelDescription.Velocity:
                    this.Alarm = VelocityAlarm;
                    break;
                case ModbusChannelDescription.Flow:
                    this.Alarm = FlowAlarm;
                    break;
                case ModbusChannelDescription.CumulativeTotal:
                    this.Alarm = CumulativeTotalAlarm;
                    break;
                case ModbusChannelDescription.Temperature:
                    this.Alarm = TemperatureAlarm;
                    break;
                case ModbusChannelDescription.Pressure:
                    this.Alarm = PressureAlarm;
                    break;

                default:
                    break;
            }
            // Raised after the switch so bound views reread Alarm and show the newly selected
            // alarm.
            OnPropertyChanged(@"Alarm");
        }

        public override IEnumerable<DataChannelBase> GetDataChannels()
        {
            return m_DataSourceChannels;
        }

        /// <summary>
        /// Descriptions are filled first so the returned commands carry current texts; they come
        /// out in index order velocity, flow, cumulative total, pressure, temperature.
        /// </summary>
        public override IEnumerable<DeltaCommand> GetAlarmDescriptionCommands()
        {
            SetAlarmDescriptions();
            return new DeltaCommand[] { VelocityAlarm.AlarmDescriptions, 
                                        FlowAlarm.AlarmDescriptions, 
                                        CumulativeTotalAlarm.AlarmDescriptions, 
                                        PressureAlarm.AlarmDescriptions, 
                                        TemperatureAlarm.AlarmDescriptions };
        }

        /// <summary>
        /// The order is fixed: base commands first, then each alarm's commands in index order, and
        /// the description commands last.
        /// </summary>
        public override IEnumerable<DeltaCommand> GetAllCommands()
        {
            List<DeltaCommand> list = new List<DeltaCommand>();
            
            list.AddRange(VelocityAlarm.GetAllCommands());
            list.AddRange(FlowAlarm.GetAllCommands());
            list.AddRange(CumulativeTotalAlarm.GetAllCommands());
            list.AddRange(PressureAlarm.GetAllCommands());
            list.AddRange(TemperatureAlarm.GetAllCommands());
            // GetAlarmDescriptionCommands also refreshes the description texts here, so the
            // collected description commands are current.
            list.AddRange(GetAlarmDescriptionCommands());

            return base.GetAllCommands().Concat(list);

        }

        /// <summary>
        /// Only the channel index is carried over; the constructor builds fresh alarms, data
        /// channels and configuration, so alarm settings and the selected alarm are not copied.
        /// </summary>
        public object Clone()
        {
            return new ModbusChannel(this.ChannelIndex);
        }
        public override string ToString()
        {
            return "Modbus Channel";
        }
    }

    /// <summary>
    /// Each member names one measurement and selects its alarm in SetAlarmToDisplay; the names
    /// Velocity, Flow, Pressure and Temperature also become data-channel names through ToString.
    /// </summary>
    public enum ModbusChannelDescription
    {
        Velocity,
        Flow,
        CumulativeTotal,
        Pressure,
        Temperature
    }
}
