/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;

public class UIMenu_VipShopSpecial : MonoBehaviour {
}
