/*
 * A UnitAction that adds nothing to the base class's members.
 */
using UnityEngine;

public class PowerAttack : UnitAction
{
}
