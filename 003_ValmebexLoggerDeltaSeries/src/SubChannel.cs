namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The part of a channel an index points at. Sub channel A is the primary input and B the
    /// expansion input, so A and Primary (0), and B and Expansion (1), are the same value. Digital
    /// is the primary input of a digital channel loaded from a site file, so that it gets the same
    /// index as the channel it was saved from.
    /// </summary>
    public enum SubChannel
    {
        Primary = 0,
        A = Primary,
        Digital = Primary,
        Expansion = 1,
        B = Expansion,
        Alarm = 2,
        Pulse1 = 3,
        Flow = 4,
        Pressure = 5
    }
}
