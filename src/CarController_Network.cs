using System;
using UnityEngine;

/// <summary>
/// Declares no members, so instances behave exactly as CarControllerLogic does.
/// </summary>
[Serializable]
public class CarController_Network : CarControllerLogic
{
}
