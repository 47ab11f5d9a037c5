/*
 * A class with no members besides its parameterless constructor.
 */
using UnityEngine;

using SharpBag;
using SharpBag.Math;

public class PlayerData
{
    public PlayerData()
    {
    }
}
