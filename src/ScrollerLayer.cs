using System;
using UnityEngine;

/// <summary>
/// Data for one background layer; its fields are only read outside this file.
/// </summary>
[Serializable]
public class ScrollerLayer
{
  public Transform transform;
  public float limitPosition;
  public float jumpToPosition;
  public bool isActive = true;
  public float speedMultiplier = 1f;
}
