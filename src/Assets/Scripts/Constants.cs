/*
 * Shared colours read from hex strings, and the top rank of placement matches.
 */
using UnityEngine;

public static class Constants
{
    public static readonly Color takeoverGreen = Helpers.HexToColor("4EB785");
    public static readonly Color commanderGrey = Helpers.HexToColor("C3C3C3");

    public const int PLACEMENT_MATCH_MAX_RANK = 10;
}
