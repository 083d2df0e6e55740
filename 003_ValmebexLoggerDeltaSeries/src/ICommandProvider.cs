/*
 * Exposes a provider's commands, either all at once or selected by CommandProviderArgs.
 */
using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    public interface ICommandProvider
    {
        IEnumerable<DeltaCommand> GetAllCommands();

        IEnumerable<DeltaCommand> GetCommands(CommandProviderArgs args);
    }
}
