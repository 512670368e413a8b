using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Utils;

/// <summary>
/// Adds no members, so it behaves exactly like ScreenBase.
/// </summary>
public class DummyScreen : ScreenBase
{
}
