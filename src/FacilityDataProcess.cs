/*
 * Declares a singleton component whose Start and Update hooks are empty.
 */
using UnityEngine;

public class FacilityDataProcess : MonoSingleton<FacilityDataProcess>
{
    void Start()
    {
    }

    void Update()
    {
    }
}
