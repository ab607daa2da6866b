/*
 * Enums for a colour value range and an RGB or HSV channel.
 */
using UnityEngine;
using UnityEngine.UI;

public enum ScaleMode : int { ZeroToOne, ZeroTo255 };
public enum Axis : int { R, G, B, H, S, V };
