/*
 * Holds shared tween timings as static, writable fields, so any change here reaches every reader.
 */
using UnityEngine;

public static class TweenData {

    public static float uiJumpDuration = 0.3f;
    public static float uiJumpForce = 0.15f;

    public static float keyTweenDuration = 0.4f;

    public static float ghostTweenDuration = 1f;
    public static float ghostRespawnFlyDuration = 0.05f;

    public static float monkeyTweenDuration = 2f;

    public static float boltTweenDuration = 0.15f;

    public static float scoreTweenDuration = 0.5f;
}
