/*
 * A UnitAction kind that adds no members of its own.
 */
using UnityEngine;

public class MeleeAttack : UnitAction
{
}
