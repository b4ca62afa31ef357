/*
 * Public entry point that switches on Globals.selectedChar, with cases for the values 1 and 2.
 */
using UnityEngine;

public class Level0104 : MonoBehaviour
{
    public void InstantiatePlayerOnBike()
    {
        switch (Globals.selectedChar)
        {
            case 1:
                break;
            case 2:
                break;
        }
    }
}
