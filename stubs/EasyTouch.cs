/*
 * Stand-in for EasyTouch (HedgehogTeam.EasyTouch), the touch input plug-in: the host sets the
 * gesture of the current frame; type None when nothing touches. Positions are screen pixels.
 */
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public EasyTouch.EvtType type;
        public Vector2 position;
    }

    public class EasyTouch
    {
        public enum EvtType { None, On_SimpleTap, On_LongTapStart, On_LongTap, On_LongTapEnd, On_SwipeStart, On_Swipe, On_SwipeEnd }

        public static Gesture current = new Gesture();
    }
}
