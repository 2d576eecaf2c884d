/*
 * Holds one global static flag, which starts false.
 */
using UnityEngine;

public class WFlags
{
    public static bool playMovingPlayerAnimation = false;
}
