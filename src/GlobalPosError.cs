/*
 * Holds two shared static tables mapping text keys to integer codes; both stay null until
 * assigned.
 */
using System.Collections.Generic;

internal class GlobalPosError
{
    internal static Dictionary<string, int> PrimaryCodes;

    internal static Dictionary<string, int> SecondaryCodes;
}
