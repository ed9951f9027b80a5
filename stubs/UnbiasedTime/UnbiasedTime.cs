// Stand-in for the UnbiasedTime tamper-proof clock: the machine's clock.
using System;

public class UnbiasedTime
{
    public static UnbiasedTime Instance { get; } = new UnbiasedTime();
    public DateTime Now() => DateTime.Now;
}
