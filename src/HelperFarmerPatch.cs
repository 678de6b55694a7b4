/*
 * Harmony patches that take over parts of HelperCleaner for the farmer. On spawn, the object named
 * Helper Farmer gets the nest state as its initial state. Activate, Deactivate and
 * CheckContainerChanged replace the original method when the current state is one of the farmer
 * states, and otherwise let it run. Each reads the private stateMachine field by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;

namespace Peltelix.HelperFarmer
{
  internal class HelperFarmerPatch
  {
    private static readonly List<Type> allowedTypes = new List<Type>()
    {
      typeof(HelperFarmerMoveToDefaultPosState),
      typeof(HelperFarmerFarmState),
      typeof(HelperFarmerNestSittingState),
      typeof(HelperFarmerMoveToState),
      typeof(HelperFarmerIdleState),
      typeof(HelperFarmerFullInventoryState)
    };

    [HarmonyPatch(typeof(HelperCleaner), "OnNetworkSpawn")]
    [HarmonyPostfix]
    [HarmonyDebug]
    public static void OnNetworkSpawn(HelperCleaner __instance)
    {
      if (__instance.gameObject.name == "Helper Farmer")
      {
        FieldInfo backingFieldStateMachine =
          typeof(HelperCleaner).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic);
        HelperCleanerStateMachine smValue = backingFieldStateMachine.GetValue(__instance) as HelperCleanerStateMachine;
        // False means the initial state is entered without the jump onto defaultPos.
        smValue.SetInitState(new HelperFarmerNestSittingState(smValue, false));
      }
    }

    [HarmonyPatch(typeof(HelperCleaner), "Activate")]
    [HarmonyPrefix]
    [HarmonyDebug]
    public static bool Activate(HelperCleaner __instance)
    {
      // The flag is set before the state change because the state-machine prefix only takes over
      // transitions for an activated owner or into nest sitting.
      __instance.isActivated = true;
      FieldInfo backingFieldStateMachine =
        typeof(HelperCleaner).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic);
      HelperCleanerStateMachine smValue = backingFieldStateMachine.GetValue(__instance) as HelperCleanerStateMachine;
      // Only a helper still walking home is redirected to idle here; returning false skips the
      // original Activate in that case.
      if (smValue.CurrentState.GetType().Name == "HelperFarmerMoveToDefaultPosState")
      {
        smValue.ChangeState(new HelperFarmerIdleState(smValue));
        return false;
      }

      return true;
    }

    [HarmonyPatch(typeof(HelperCleaner), "Deactivate")]
    [HarmonyPrefix]
    [HarmonyDebug]
    public static bool Deactivate(HelperCleaner __instance)
    {
      FieldInfo backingFieldStateMachine =
        typeof(HelperCleaner).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic);
      HelperCleanerStateMachine smValue = backingFieldStateMachine.GetValue(__instance) as HelperCleanerStateMachine;
      if (!allowedTypes.Contains(smValue.CurrentState.GetType()))
      {
        return true;
      }

      // The change runs while isActivated is still true, so the state-machine prefix performs it;
      // the flag is cleared afterward.
      smValue.ChangeState(new HelperFarmerMoveToDefaultPosState(smValue));
      HelpersManager.Instance.RemoveFromTaskList(__instance);
      __instance.isActivated = false;
      return false;
    }

    [HarmonyPatch(typeof(HelperCleaner), "CheckContainerChanged")]
    [HarmonyPrefix]
    [HarmonyDebug]
    public static bool CheckContainerChanged(HelperCleaner __instance)
    {
      FieldInfo backingFieldStateMachine =
        typeof(HelperCleaner).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic);
      HelperCleanerStateMachine smValue = backingFieldStateMachine.GetValue(__instance) as HelperCleanerStateMachine;
      if (!allowedTypes.Contains(smValue.CurrentState.GetType()))
      {
        return true;
      }

      // A container that has become full stops the farmer until space frees up.
      if (__instance.containerRef.containerNet.IsFull() && !(smValue.CurrentState is HelperFarmerFullInventoryState))
        smValue.ChangeState(new HelperFarmerFullInventoryState(smValue));

      // Example: after space frees up this goes to idle, whose OnEnter may already enter the move
      // state; the next check then resets it to idle so a task is picked again.
      if (smValue.CurrentState is HelperFarmerFullInventoryState &&
          !__instance.containerRef.containerNet.IsFull())
        smValue.ChangeState(new HelperFarmerIdleState(smValue));

      // A content change while walking to a task sends the helper back to idle to choose again.
      if (smValue.CurrentState is HelperFarmerMoveToState)
        smValue.ChangeState(new HelperFarmerIdleState(smValue));

      return false;
    }
  }
}
