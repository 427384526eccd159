/*
 * Serializable holder that pairs an attack type with an aim IK component and left and right limb
 * IK components.
 */
using System;
using GALMEZA.Survival.Enums;
using RootMotion.FinalIK;

[Serializable]
public class PairAimIkAttackType
{
    public AttackType Type;
    public AimIK Ik;
    [UnityEngine.SerializeField]
    public LimbIK _leftHand;
    [UnityEngine.SerializeField]
    public LimbIK _rightHand;
}
