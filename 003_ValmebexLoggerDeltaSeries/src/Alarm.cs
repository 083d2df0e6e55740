using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// One per channel. It holds four alarm profiles, four high envelopes and four low envelopes,
    /// numbered 1 to 4.
    /// </summary>
    public class Alarm : System.ICloneable, ICommandProvider
    {
        #region Variables
        private string m_SendPrefix = null;
        private string m_ReceivePrefix = null;
        #endregion

        #region Properties

        public AlarmProfile[] AlarmProfiles { get; private set; }
        public AlarmProfile[] AlarmEnvelopesHigh { get; private set; }
        public AlarmProfile[] AlarmEnvelopesLow { get; private set; }
        public ChannelIndex ChannelIndex { get; private set; }

        public bool ThresholdOnly { get; set; }
        public bool ExtendedEventLoggingEnabled { get; set; }
        #endregion

        #region Commands
        public AlarmFunction AlarmFunction { get; set; }
        public AlarmDescriptions AlarmDescriptions { get; set; }
        #endregion

        public Alarm(ChannelIndex index)
        {
            ChannelIndex = index;
            AlarmProfiles = new AlarmProfile[4];
            AlarmEnvelopesHigh = new AlarmProfile[4];
            AlarmEnvelopesLow = new AlarmProfile[4];

            // Array slot i holds profile number i + 1. For example, slot 0 is profile 1 and slot 3
            // is profile 4.
            for (int i = 0; i < 4; i++)
            {
                AlarmProfiles[i] = new AlarmProfile(ProfileType.AlarmProfile, i + 1, index);
                AlarmEnvelopesHigh[i] = new AlarmProfile(ProfileType.EnvelopeHigh, i + 1, index);
                AlarmEnvelopesLow[i] = new AlarmProfile(ProfileType.EnvelopeLow, i + 1, index);
            }

            AlarmFunction = new AlarmFunction(index);
            AlarmDescriptions = new AlarmDescriptions(index);
        }

        #region Commands
        /// <summary>
        /// Order is function, descriptions, profiles, high envelopes, then low envelopes.
        /// ThresholdOnly drops all twelve profile and envelope commands.
        /// </summary>
        public IEnumerable<DeltaCommand> GetAllCommands()
        {
            List<DeltaCommand> list = new List<DeltaCommand>();

            // Never, ever, ever, ever send this on its own. It will cause readbacks to start again. Only contained
            // within a channel configuration command, which is the proper way to send it. So just don't even include
            // it when we are actually sending options
            if (!ExtendedEventLoggingEnabled)
            {
                list.Add(this.AlarmFunction);
            }
            list.Add(this.AlarmDescriptions);

            if (!ThresholdOnly)
            {
                list.AddRange(this.AlarmProfiles);
                list.AddRange(this.AlarmEnvelopesHigh);
                list.AddRange(this.AlarmEnvelopesLow);
            }

            return list;
        }

        /// <summary>
        /// args is ignored; the result is the same as GetAllCommands.
        /// </summary>
        public IEnumerable<DeltaCommand> GetCommands(CommandProviderArgs args)
        {
            return this.GetAllCommands();
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The constructor builds fresh commands for the same channel, and each is then filled
            // from this instance.
            Alarm alarmClone = new Alarm(this.ChannelIndex);
            
            // Clone!
            alarmClone.AlarmFunction.Parse(this.AlarmFunction.ToString(CommandFormat.Receive));
            alarmClone.AlarmDescriptions.Parse(this.AlarmDescriptions.ToString(CommandFormat.Receive));
            alarmClone.ThresholdOnly = this.ThresholdOnly;
            alarmClone.ExtendedEventLoggingEnabled = this.ExtendedEventLoggingEnabled;
            for (int i = 0; i < 4; i++)
            {
                alarmClone.AlarmProfiles[i].Parse(this.AlarmProfiles[i].ToString(CommandFormat.Receive));
                alarmClone.AlarmEnvelopesHigh[i].Parse(this.AlarmEnvelopesHigh[i].ToString(CommandFormat.Receive));
                alarmClone.AlarmEnvelopesLow[i].Parse(this.AlarmEnvelopesLow[i].ToString(CommandFormat.Receive));
            }

            return alarmClone;
        }

        #endregion

    }

    /// <summary>
    /// This class' sole reason for existence is so that I can return an array of FieldNullableFloat21's that can be bound to a control.
    /// I don't want to risk making that change in the profiles class, because it will affect binding all over the place.
    /// </summary>
    public static class AlarmExtension
    {
        /// <summary>
        /// Flattens the profiles in array order, each profile's values in their own order. The
        /// fields are the same objects, not copies, so edits through a bound control change the
        /// profiles. An empty array gives an empty result.
        /// </summary>
        public static FieldNullableFloat21[] GetProfileValues(this AlarmProfile[] array)
        {
            List<FieldNullableFloat21> temp = new List<FieldNullableFloat21>();

            foreach (AlarmProfile profile in array)
            {
                foreach (FieldNullableFloat21 field in profile.ProfileValues)
                {
                    temp.Add(field);
                }
            }

            return temp.ToArray();
        }

    }
}
