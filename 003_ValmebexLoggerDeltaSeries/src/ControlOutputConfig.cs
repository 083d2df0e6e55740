using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides the functionality to set up an output trigger based on a static condition.
    /// </summary>
    public class ControlOutputConfig : ICommandProvider
    {
        /// <summary>
        /// Setup, automatic and regular commands are all built for the same output index.
        /// </summary>
        public SetControlOutput SetupCommand { get; set; }

        /// <summary>
        /// Command for setting the automatic control output
        /// </summary>
        public AutomaticControlOutput AutomaticOutput { get; set; }

        public RegularControlOutput RegularOutput { get; set; }

        /// <summary>
        /// Index is read from RegularOutput, so replacing that property with one for another number
        /// changes Index.
        /// </summary>
        public int Index { get { return RegularOutput.Number; } }

        public ControlOutputConfig(int outputIndex)
        {
            SetupCommand = new SetControlOutput(outputIndex);
            AutomaticOutput = new AutomaticControlOutput(outputIndex);
            RegularOutput = new RegularControlOutput(outputIndex);
        }

        public IEnumerable<DeltaCommand> GetAllCommands()
        {
            // Setup is listed first, ahead of the automatic and regular output commands.
            return new DeltaCommand[] { SetupCommand, AutomaticOutput, RegularOutput };
        }

        public IEnumerable<DeltaCommand> GetCommands(CommandProviderArgs args)
        {
            // The arguments are ignored; the same three commands are returned every time.
            return GetAllCommands();
        }
    }
}
