// Stand-in for NGUI's UIImageButton: a button that swaps sprites by state; here only a component that clicks are attached to.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
