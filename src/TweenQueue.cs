/*
 * Starts two groups of UI tweeners as one staggered sequence. Each tweener's delay is Delay times
 * its position, and the second group's positions are offset by the first group's length minus one,
 * so the second group's first item starts together with the first group's last.
 * FirstReverseThenForward chooses which group plays first, and disabled tweeners are enabled
 * before they play.
 */
using System;
using System.Linq;
using UnityEngine;

public class TweenQueue : MonoBehaviour {
    public  UITweener[] ForwardTweeners;
    public UITweener[] ReverseTweeners;
    public float Delay;
    public bool FirstReverseThenForward;

    private enum PlayDirection {
        Forward,
        Reverse
    }

    public void Play() {
        if (FirstReverseThenForward) {
            PlayTweeners(ReverseTweeners, PlayDirection.Reverse, 0);
            PlayTweeners(ForwardTweeners, PlayDirection.Forward, ReverseTweeners.Length - 1);
        }
        else {
            PlayTweeners(ForwardTweeners, PlayDirection.Forward, 0);
            PlayTweeners(ReverseTweeners, PlayDirection.Reverse, ForwardTweeners.Length - 1);
        }
    }

    private void PlayTweeners(UITweener[] tweeners, PlayDirection direction, int delayAdder = 0) {
        if (tweeners.Length > 0) {
            for (int i = 0; i < tweeners.Length; i++) {
                // For example, Delay 0.2 with three tweeners in the first group gives delays of 0,
                // 0.2 and 0.4; the second group then starts at 0.4, then 0.6, and so on.
                tweeners[i].delay = Delay * (i + delayAdder);
                if (!tweeners[i].enabled) {
                    tweeners[i].enabled = true;
                }
                if (direction == PlayDirection.Forward) {
                    tweeners[i].PlayForward();
                }
                else {
                    tweeners[i].PlayReverse();
                }
            }
        }
    }
}
