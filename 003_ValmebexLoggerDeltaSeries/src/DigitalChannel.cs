/*
 * Models a logger digital input with two sub channels, A and B, each with its own event
 * configuration, extended event configuration and alarm. Sub channel A uses the channel's own
 * index and the base Alarm, and sub channel B uses a derived index and SubAlarm. The constructor
 * wires Parsed handlers that push any non-primary-event SMS type back to the default, then builds
 * four data outputs from the configuration fields. GetAllCommands and GetCommands put the
 * Totaliser, event configuration and alarm commands after the base commands, the latter filtered
 * by phase. SetAlarmDescriptions picks alarm texts from the event settings, and Clone copies state
 * by reparsing command text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries {
    public class DigitalChannel : ACDCChannel, ICloneable, System.ComponentModel.INotifyPropertyChanged {

	#region Fields

	/// <summary>
	/// Filled once by InitDataOutputs; GetDataChannels returns this list itself rather than a copy,
	/// so callers share this instance.
	/// </summary>
	private List<DataChannelBase> m_DataSourceChannels = new List<DataChannelBase>();

	/// <summary>
	/// Sub channel B index: same channel number and type as the channel's index, with SubChannel.B
	/// and the last flag false. Sub channel A uses this.ChannelIndex instead.
	/// </summary>
	private ChannelIndex m_subChannelIndex;

	/// <summary>
	/// Built on the sub channel B index in the constructor, alongside SubAlarm.
	/// </summary>
	private AlarmFunction m_subAlarmFunction;

	/// <summary>
	/// Created from the channel number; it is the first command in the configuration phase list.
	/// </summary>
	private Totaliser m_Totaliser;
	#endregion

	#region Constructor
	/// <summary>
	/// Channel type for digital with data outputs for sub channels A and B and their extended events
	/// </summary>
	public DigitalChannel(ChannelIndex index) :
	    base(new DigitalChannelConfiguration(index.ChannelNumber, "#", "d"), index) 
	{
	    // DigitalCommand casts the configuration handed to base above, so this subscribes to that
	    // same instance.
	    this.DigitalCommand.Parsed += new EventHandler<CommandParsedEventArgs>(DigitalCommand_Parsed);

	    // Initialize Totaliser command
	    m_Totaliser = new Totaliser(index.ChannelNumber);

	    // Create the subChannel ChannelIndex
	    m_subChannelIndex = new ChannelIndex( index.ChannelNumber, index.ChannelType, SubChannel.B, false );

	    // SubAlarm serves sub channel B; the base Alarm serves sub channel A, as
	    // SetAlarmDescriptions and GetAlarmDescriptionCommands show.
	    SubAlarm = new Alarm( m_subChannelIndex );
	    m_subAlarmFunction = new AlarmFunction( m_subChannelIndex );

	    // Create EventConfigurationCommands.
	    this.EventConfigSubChannelA = new EventConfiguration( this.ChannelIndex);
	    // A's event configuration takes the channel's own index, B's the derived sub channel
	    // index.
	    this.EventConfigSubChannelB = new EventConfiguration( m_subChannelIndex );

	    // Create Event Configurations for the New Delta products
	    ExtendedEventConfigurationA = new Commands.ConfigureEventChannel( new ChannelIndex( index.ChannelNumber, index.ChannelType, SubChannel.A, false ) );
	    // Each extended configuration gets its own handler, which enforces the same primary event
	    // rule as DigitalCommand_Parsed.
	    ExtendedEventConfigurationA.Parsed += new EventHandler<CommandParsedEventArgs>( ExtendedEventConfigurationA_Parsed );
	    ExtendedEventConfigurationB = new Commands.ConfigureEventChannel( new ChannelIndex( index.ChannelNumber, index.ChannelType, SubChannel.B, false ) );
	    ExtendedEventConfigurationB.Parsed += new EventHandler<CommandParsedEventArgs>( ExtendedEventConfigurationB_Parsed );

	    // Must run after both extended event configurations are assigned, because the extended
	    // outputs read their Enabled, LoggingUnits and DataType fields.
	    InitDataOutputs();
	}
	/// <summary>
	/// After a reply is parsed, any SMS message type other than PrimaryEvent or
	/// PrimaryEventExtended is replaced. AcceptChanges is called on the field first, then the value
	/// is set from GetDefaultSMSType. For example, a parsed type that is not a primary event
	/// becomes PrimaryEventExtended.
	/// </summary>
	void DigitalCommand_Parsed( object sender, CommandParsedEventArgs e )
	{
	    // Is the updated sms message type not a primary event type...
	    if ( this.DigitalCommand.SMSMessageType.Value != MessageTypeCode.PrimaryEvent &&
		 this.DigitalCommand.SMSMessageType.Value != MessageTypeCode.PrimaryEventExtended )
	    {
		// It is, so no longer valid, revert to base configuration
		this.DigitalCommand.SMSMessageType.AcceptChanges();

		this.DigitalCommand.SMSMessageType.Value = GetDefaultSMSType();
	    }
	}
	
	/// <summary>
	/// Same rule as DigitalCommand_Parsed, applied to the sub channel A extended event
	/// configuration.
	/// </summary>
	private void ExtendedEventConfigurationA_Parsed(object sender, CommandParsedEventArgs e)
	{
	    // Is the updated sms message type not a primary event type...
	    if (this.ExtendedEventConfigurationA.SMSMessageType.Value != MessageTypeCode.PrimaryEvent &&
		 this.ExtendedEventConfigurationA.SMSMessageType.Value != MessageTypeCode.PrimaryEventExtended)
	    {
		// It is, so no longer valid, revert to base configuration
		this.ExtendedEventConfigurationA.SMSMessageType.AcceptChanges();

		this.ExtendedEventConfigurationA.SMSMessageType.Value = GetDefaultSMSType();
	    }
	}
	
	/// <summary>
	/// Same rule as DigitalCommand_Parsed, applied to the sub channel B extended event
	/// configuration.
	/// </summary>
	private void ExtendedEventConfigurationB_Parsed(object sender, CommandParsedEventArgs e)
	{
	    // Is the updated sms message type not a primary event type...
	    if (this.ExtendedEventConfigurationB.SMSMessageType.Value != MessageTypeCode.PrimaryEvent &&
		 this.ExtendedEventConfigurationB.SMSMessageType.Value != MessageTypeCode.PrimaryEventExtended)
	    {
		// It is, so no longer valid, revert to base configuration
		this.ExtendedEventConfigurationB.SMSMessageType.AcceptChanges();

		this.ExtendedEventConfigurationB.SMSMessageType.Value = GetDefaultSMSType();
	    }
	}

	public ConfigureEventChannel ExtendedEventConfigurationA { set; get; }

	public ConfigureEventChannel ExtendedEventConfigurationB { set; get; }

	/// <summary>
	/// The base parent, typed; null when it is not a DigitalChannel.
	/// </summary>
	public new DigitalChannel ParentChannel
	{
	    // The as cast gives null when the base parent is some other channel type.
	    get { return base.ParentChannel as DigitalChannel; }
	    set { base.ParentChannel = value; }
	}
	#endregion

	#region PublicProperties
	public DigitalChannel ShadowChannel
	{
	    // As with ParentChannel, a shadow of another type reads as null.
	    get { return base.ShadowChannel as DigitalChannel; }
	    set { base.ShadowChannel = value; }
	}

	// Short cut method , returns the Channel command in its native type
	public DigitalChannelConfiguration DigitalCommand
	{
	    // Null if Configuration is not a DigitalChannelConfiguration; the constructor supplies
	    // one.
	    get { return this.Configuration as DigitalChannelConfiguration; }
	}

	public ChannelIndex SubChannelIndex
	{
	    get { return m_subChannelIndex; }
	}

	public Totaliser Totaliser
	{
	    get { return m_Totaliser; }
	}

	public EventConfiguration EventConfigSubChannelA
	{
	    get;
	    private set;
	}

	public EventConfiguration EventConfigSubChannelB
	{
	    get;
	    private set;
	}

	public Alarm SubAlarm
	{
	    get;
	    private set;
	}
	#endregion

	#region Methods
	/// <summary>
	/// Order is the A and B digital outputs, then the extended A and B outputs, as added by
	/// InitDataOutputs.
	/// </summary>
	public override IEnumerable<DataChannelBase> GetDataChannels()
	{
	    return m_DataSourceChannels;
	}

	public override void MirrorToShadowChannel()
	{
	    base.MirrorToShadowChannel();

	    // Skipped when there is no shadow. Otherwise, after the base mirroring, the shadow's
	    // digital events are forced to None.
	    if(this.ShadowChannel != null)
		this.ShadowChannel.DigitalCommand.SensorType.DigitalEvents = DigitalEventType.None;
	}

	/// <summary>
	/// fcal is read as litres and converted to the sub channel's volume unit, then stored as a
	/// float in TCALA or TCALB. Any sub channel other than A or B returns without change. If
	/// TryConvertUnits fails, the calibration field keeps its previous value.
	/// </summary>
	public void CalcTotaliserCalibration( double fcal, SubChannel subChannel )
	{
	    double dConverted = 0;
	    Fields.FieldFloat cal = null;
	    Additions.TotaliserUnits.TotaliserUnit vol = null;
	    switch ( subChannel )
	    {
        case SubChannel.A:
		    cal = this.Totaliser.TCALA;
            vol = this.Totaliser.VolumeUnitsA.Value;
            break;
	    case SubChannel.B:
		    cal = this.Totaliser.TCALB;
            vol = this.Totaliser.VolumeUnitsB.Value;
            break;
        default:
            return;
	    }

        if (DalleRex.CommonData.DataUnitsType.TryConvertUnits(fcal, DalleRex.CommonData.DataUnitsEnum.Litres, vol.Unit.DataUnitsEnum, out dConverted))
        { cal.Value = (float)dConverted; }
	}
	#endregion

	#region Overrides
	/// <summary>
	/// Get the default SMS Type of the relevant channel type.
	/// </summary>
	protected override MessageTypeCode GetDefaultSMSType()
	{
	    // Both Parsed handlers fall back to this value when they reject a parsed SMS type.
	    return MessageTypeCode.PrimaryEventExtended;
	}

	/// <summary>
	/// Base commands come first, then Totaliser, the A and B event configurations, the extended
	/// ones and the sub alarm's commands. Unlike GetCommands, there is no phase filter and no
	/// Distinct.
	/// </summary>
	public override IEnumerable<DeltaCommand> GetAllCommands()
	{
	    List<DeltaCommand> lstCommands = new List<DeltaCommand>();

	    lstCommands.Add( m_Totaliser );

	    lstCommands.Add( this.EventConfigSubChannelA );
	    lstCommands.Add( this.EventConfigSubChannelB );
	    lstCommands.Add( this.ExtendedEventConfigurationA );
	    lstCommands.Add( this.ExtendedEventConfigurationB );
	    
	    lstCommands.AddRange( this.SubAlarm.GetAllCommands() );
	    
	    IEnumerable<DeltaCommand> baseCommands = base.GetAllCommands();
	    return baseCommands.Concat( lstCommands );
	}

	public override IEnumerable<DeltaCommand> GetCommands( CommandProviderArgs args )
	{
	    switch ( args.Phase )
	    {
        // Base commands come first, then Totaliser and the four event configurations. Distinct
        // drops repeats under the commands' default equality and keeps the first occurrence.
        case CommandPhase.Configuration:
            {
                // Common Commands get from base class
                IEnumerable<DeltaCommand> commonCommands = base.GetCommands( args );

                // Get list of commands to send to the Logger
                List<DeltaCommand> lstCommand = new List<DeltaCommand>
		            {
		            m_Totaliser,
		            // Send the commands that have to go first
		            this.EventConfigSubChannelA,
		            this.EventConfigSubChannelB,					
		            this.ExtendedEventConfigurationA,
		            this.ExtendedEventConfigurationB
		            };

                return commonCommands.Concat( lstCommand ).Distinct();
            }
        // Returns only sub channel B's alarm commands, and only when HasModem is true. Otherwise
        // it breaks to the empty list, as every other phase does.
        case CommandPhase.Alarm:
            if ( args.Config.LoggerInformation.HasModem.Value == true)
            {			
                // Get the alarm commands
                return this.SubAlarm.GetCommands( args );
            }
	    break;
	    }
	    return new List<DeltaCommand>();
	}
	#endregion

	#region Helper

	public override string ToString()
	{
	    // The resource text is formatted with the configuration's channel number.
	    return string.Format( Valmebex.Logger.DeltaSeries.Resources.String_DigitalChannel_Digital, this.DigitalCommand.Number);
	}

	/// <summary>
	/// Both description sets are refreshed before being returned, A's (base Alarm) first, then B's
	/// (SubAlarm).
	/// </summary>
	public override IEnumerable<DeltaCommand> GetAlarmDescriptionCommands()
	{
	    SetAlarmDescriptions( SubChannel.A );
	    SetAlarmDescriptions( SubChannel.B );

	    return new Commands.DeltaCommand[] { this.Alarm.AlarmDescriptions, SubAlarm.AlarmDescriptions };
	}

	/// <summary>
	/// Any sub channel other than B is treated as A. The texts start as the data alarm texts under
	/// the channel function name. When events are on, the event block type replaces them, except
	/// Generic, which returns and leaves the existing descriptions untouched.
	/// </summary>
	public void SetAlarmDescriptions( SubChannel subChannel )
	{
	    EventConfiguration eventConfig = null;
	    EventType eventType;
	    Commands.AlarmDescriptions alarmDesc = null;

	    switch ( subChannel )
	    {
        case SubChannel.A:
        default:
            alarmDesc = this.Alarm.AlarmDescriptions;
            eventConfig = this.EventConfigSubChannelA;
            eventType = this.DigitalCommand.SensorType.DigitalEventsA;
            break;
	    case SubChannel.B:
            alarmDesc = this.SubAlarm.AlarmDescriptions;
            eventConfig = this.EventConfigSubChannelB;
            eventType = this.DigitalCommand.SensorType.DigitalEventsB;
            break;
	    }

	    // Starts from the data alarm texts named by the channel description enum. Each event case
	    // below replaces the whole anonymous triple, which needs the same property names and
	    // types.
	    var alarmDescriptions = new { Name = new DalleRex.CommonData.LoggingFunctionType( this.Configuration.ChannelDescriptionEnum.Value).ToString(),
					    High=AlarmString.dataalarm.HighStateText,
					    Low=AlarmString.dataalarm.LowStateText};

	    // With NoDigitalEvent, the data alarm texts are written. An event block type not listed
	    // below also keeps them.
	    if ( eventType != EventType.NoDigitalEvent )
	    {
		switch ( eventConfig.EventType.Value )
		{
		case DalleRex.CommonData.EventDataBlockTypes.Alarm:
		    alarmDescriptions = new
		    {
			Name = AlarmString.overflow.AlarmTypeText,
			High = AlarmString.overflow.HighStateText,
			Low = AlarmString.overflow.LowStateText
		    };
		    break;
		case DalleRex.CommonData.EventDataBlockTypes.RainGauge:
		    alarmDescriptions = new
		    {
			Name = AlarmString.raingauge.AlarmTypeText,
			High = AlarmString.raingauge.HighStateText,
			Low = AlarmString.raingauge.LowStateText
		    };
		    break;
		case DalleRex.CommonData.EventDataBlockTypes.Pump:
		    alarmDescriptions = new
		    {
			Name = AlarmString.pump.AlarmTypeText,
			High = AlarmString.pump.HighStateText,
			Low = AlarmString.pump.LowStateText
		    };
		    break;
        case DalleRex.CommonData.EventDataBlockTypes.Generic:
		    return;
		}
	    }
	    // Reached in every case except Generic, which returns above without writing.
	    alarmDesc.ChannelDescription = alarmDescriptions.Name;
	    alarmDesc.HighStateDescription = alarmDescriptions.High;
	    alarmDesc.LowStateDescription = alarmDescriptions.Low;
	}

	/// <summary>
	/// The plain A and B outputs take enabled, units and description from the main configuration.
	/// The extended outputs take enabled, units and data type from their extended event
	/// configurations. All four share the log interval, sample interval and sensor type. Names
	/// append a or b to the channel number, so channel 3 gives 3a and 3b.
	/// </summary>
	private void InitDataOutputs()
	{
	    m_DataSourceChannels.Add( new DigitalDataChannel( new ChannelIndex( this.Index.ChannelNumber, ChannelType.Data, SubChannel.A, false ),
					   string.Format( Resources.String_Channel_Digital, this.Index.ChannelNumber.ToString() + "a"),
					   DalleRex.CommonData.ReadingsTypeEnum.Standard,
					   DigitalCommand.Enabled,
					   DigitalCommand.UnitsEnum,
					   DigitalCommand.ChannelDescriptionEnum,
					   DigitalCommand.LogInterval,
					   DigitalCommand.SampleInterval, 
					   DigitalCommand.SensorType) );
	    m_DataSourceChannels.Add( new DigitalDataChannel( new ChannelIndex( this.Index.ChannelNumber, ChannelType.Data, SubChannel.B, false ),
					   string.Format( Resources.String_Channel_Digital, this.Index.ChannelNumber.ToString() + "b"),
					   DalleRex.CommonData.ReadingsTypeEnum.Standard,
					   DigitalCommand.Enabled,
					   DigitalCommand.UnitsEnum,
					   DigitalCommand.ChannelDescriptionEnum,
					   DigitalCommand.LogInterval,
					   DigitalCommand.SampleInterval,
					   DigitalCommand.SensorType) );
	    // The extended outputs differ from the plain ones in the last ChannelIndex argument, true,
	    // and in the name resource.
	    m_DataSourceChannels.Add (new DigitalDataChannel( new ChannelIndex( this.Index.ChannelNumber, ChannelType.Data, SubChannel.A, true ),
					string.Format( Resources.String_Channel_ExtendedEventX, this.Index.ChannelNumber.ToString() + "a"),
					DalleRex.CommonData.ReadingsTypeEnum.Standard,
					this.ExtendedEventConfigurationA.Enabled,
					this.ExtendedEventConfigurationA.LoggingUnits,
                    this.ExtendedEventConfigurationA.DataType,
					DigitalCommand.LogInterval,
					DigitalCommand.SampleInterval,
					DigitalCommand.SensorType) );
	    m_DataSourceChannels.Add (new DigitalDataChannel( new ChannelIndex( this.Index.ChannelNumber, ChannelType.Data, SubChannel.B, true ),
					string.Format(Resources.String_Channel_ExtendedEventX, this.Index.ChannelNumber.ToString() + "b"),
					DalleRex.CommonData.ReadingsTypeEnum.Standard,
					this.ExtendedEventConfigurationB.Enabled,
					this.ExtendedEventConfigurationB.LoggingUnits,
                    this.ExtendedEventConfigurationB.DataType,
					DigitalCommand.LogInterval,
					DigitalCommand.SampleInterval,
					DigitalCommand.SensorType) );
	}

	/// <summary>
	/// A new channel with the same index reruns the constructor wiring. The alarms are cloned, and
	/// the configuration and totaliser are copied by a ToString and Parse round trip. A shadow is
	/// cloned recursively only when HasShadowChannel is true.
	/// </summary>
	public object Clone()
	{
	    DigitalChannel Clone = new DigitalChannel(this.ChannelIndex);
	    Clone.Alarm = (Alarm)this.Alarm.Clone();
	    Clone.SubAlarm = (Alarm)this.SubAlarm.Clone();
	    Clone.Configuration.Parse(this.Configuration.ToString());
	    Clone.Totaliser.Parse(this.Totaliser.ToString());
	    if ( this.HasShadowChannel )
		Clone.ShadowChannel = (DigitalChannel)this.ShadowChannel.Clone();

	    return Clone;
	}

	public override bool GetIsShadowedChannel()
	{
	    // Taken from the IsShadowChannel field of the digital configuration.
	    return DigitalCommand.IsShadowChannel.Value.Value;
	}
	#endregion
    }
}
