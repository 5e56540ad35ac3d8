/*
 * Bundles a WasYou flag, a raycast hit, an origin point and a local hit point, all set by the
 * constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class BulletInfo
{
    public bool WasYou;
    public RaycastHit RayHit;
    public Vector3 Origin;
    public Vector3 LocalHit;

    public BulletInfo(bool W, RaycastHit R, Vector3 O, Vector3 L)
    {
        WasYou = W;
        RayHit = R;
        Origin = O;
        LocalHit = L;
    }
}
