using UnityEngine;

// Holds a target the unit waits for without attacking it.
public class IdleAction : UnitAction
{
}
