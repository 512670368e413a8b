/*
 * Component holding an inspector-assigned array of slot GameObjects, with no logic.
 */
using UnityEngine;

public class CharUI3D_Perspective : MonoBehaviour
{
    public GameObject[] goSlot;
}
