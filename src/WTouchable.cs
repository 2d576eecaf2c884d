/*
 * UI Text subclass whose Awake only runs the base Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class WTouchable : Text
{

    protected override void Awake()
    {
        base.Awake();
    }

}
