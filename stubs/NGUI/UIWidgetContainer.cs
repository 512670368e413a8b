// Stand-in for NGUI's UIWidgetContainer: the empty base of NGUI's controls that hold widgets (buttons, toggles, bars, grids).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
