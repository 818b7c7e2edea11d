// Stand-in for the UnbiasedTime plugin (a clock players cannot cheat by changing the device time):
// own code written from what src/ calls, not the real plugin; it reads the machine's clock.
using System;

public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();

    public DateTime Now()
    {
        return DateTime.Now;
    }
}
