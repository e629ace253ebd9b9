/*
 * Holds three static bool flags shared process-wide, all starting false.
 */
using UnityEngine;

public class GlobalVar
{
    public static bool UseAutoPlay;
    public static bool autoPlaying;
    public static bool InfinityStage;
}
