/*
 * Links a head object to its Boss07 for damage checks.
 */
using UnityEngine;

public class Boss07Head : MonoBehaviour
{
    public Boss07 boss07;
}
