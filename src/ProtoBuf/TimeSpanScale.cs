namespace ProtoBuf
{
    internal enum TimeSpanScale
    {
        Days = 0,
        Hours = 1,
        Minutes = 2,
        Seconds = 3,
        Milliseconds = 4,
        Ticks = 5,
        /// <summary>
        /// MinMax is 15, apart from the contiguous units 0 to 5, so it cannot be confused with a
        /// unit.
        /// </summary>
        MinMax = 15,
    }
}
