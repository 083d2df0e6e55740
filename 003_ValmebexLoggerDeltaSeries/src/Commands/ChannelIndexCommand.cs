using System;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A command that only some logger firmware versions understand.
    /// </summary>
    public interface IVersionLimited
    {
        /// <summary>
        /// Tells whether a logger running the given application version accepts this command.
        /// </summary>
        /// <param name="version">The logger's application (software) version.</param>
        /// <returns>True when the command may be sent to that logger.</returns>
        bool IsSupported(Version version);
    }

    /// <summary>
    /// The firmware version range a command needs. Only a lower bound is known.
    /// </summary>
    public class VersionInformation
    {
        /// <summary>Gets or sets the lowest application version that supports the command.</summary>
        public Version MinVersion { get; set; }

        /// <summary>Gets or sets whether MinVersion applies; when false every version is supported.</summary>
        public bool HasMin { get; set; }

        /// <summary>
        /// A version is supported unless a minimum is set and the version is below it.
        /// </summary>
        /// <param name="version">The logger's application version.</param>
        public bool IsSupported(Version version)
        {
            return !HasMin || MinVersion == null || version >= MinVersion;
        }
    }

    /// <summary>
    /// Base for the commands that address one channel (or sub channel) of the logger. The channel
    /// index is part of the command prefix, so each channel's command has its own reply.
    /// </summary>
    public abstract class ChannelIndexCommand : DeltaCommand, IVersionLimited
    {
        private readonly ChannelIndex m_ChannelIndex;

        /// <summary>Gets the channel this command configures.</summary>
        public ChannelIndex ChannelIndex { get { return m_ChannelIndex; } }

        /// <summary>
        /// Gets or sets the firmware versions that accept this command. Null means every version.
        /// </summary>
        public VersionInformation VersionInformation { get; set; }

        /// <summary>
        /// Builds the command; the prefix is the command code followed by the channel index text,
        /// e.g. "ALF" and index D1 give "ALFD1".
        /// </summary>
        /// <param name="commandCode">The code of the command without the channel.</param>
        /// <param name="index">The channel addressed.</param>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        protected ChannelIndexCommand(string commandCode, ChannelIndex index, string sendPrefix, string receivePrefix)
            : base(commandCode + index, sendPrefix, receivePrefix)
        {
            m_ChannelIndex = index;
        }

        /// <summary>
        /// Supported when no version information is set, or when it accepts the version.
        /// </summary>
        /// <param name="version">The logger's application version.</param>
        public bool IsSupported(Version version)
        {
            return VersionInformation == null || VersionInformation.IsSupported(version);
        }
    }
}
