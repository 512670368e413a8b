using UnityEngine;

/// <summary>
/// Root of the home map's facility slots. Its children, named by slot number ("1", "2", ...), are
/// the places where FacilityProcess puts facilities.
/// </summary>
public class MapObjectGenerator : MonoBehaviour
{
}
