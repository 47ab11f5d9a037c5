/*
 * Serializable knockback tuning; CoKnockBack uses fDist as distance and fTerm as duration.
 */
using UnityEngine;
using System;

[Serializable]
public class KnockBackParam
{
    public float fRate = 0.25f;
    public float fDist = 0.5f;
    public float fTerm = 0.25f;
}
