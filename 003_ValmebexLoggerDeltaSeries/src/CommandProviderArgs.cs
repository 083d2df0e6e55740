/*
 * Carries a DeltaConfig and an integer phase together, both fixed at construction and read-only
 * afterwards.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public class CommandProviderArgs
    {
        public int Phase { get; private set; }
        public DeltaConfig Config { get; private set; }

        public CommandProviderArgs(DeltaConfig config, int phase)
        {
            this.Config = config;
            this.Phase = phase;
        }
    }
}
