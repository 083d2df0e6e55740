namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The phases in which a configuration's commands are sent (CommandProviderArgs.Phase):
    /// the channel configuration first, then the alarms.
    /// </summary>
    public static class CommandPhase
    {
        public const int Configuration = 0;
        public const int Alarm = 1;
    }
}
