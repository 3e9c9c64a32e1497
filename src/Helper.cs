/*
 * Rounding helpers for floats, plus snapping of ints to multiples of a float factor.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
public static class Helper {
  public static int RoundFloat ( float x ) {
    return Mathf.RoundToInt ( x );
  }

  public static int RoundUp ( float x ) {
    return Mathf.CeilToInt ( x );
  }

  /// <summary>
  /// Rounds up to a multiple of factor: 23 with 5 gives 25, and 20 stays 20.
  /// </summary>
  public static int GetUpperValue ( this int value, float factor ) {
    float upValue = factor * Mathf.CeilToInt ( value / factor );
    return Mathf.CeilToInt ( upValue );
  }

  /// <summary>
  /// Returns the largest multiple of factor strictly below value: 23 with 5 gives 20, and 20 with 5
  /// gives 15.
  /// </summary>
  public static int GetLowerValue ( this int value, float factor ) {
    float upValue = factor * Mathf.CeilToInt ( ( value - factor ) / factor );
    return Mathf.CeilToInt ( upValue );
  }
}
