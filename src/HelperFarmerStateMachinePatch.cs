/*
 * Replaces HelperCleanerStateMachine.ChangeState for an activated owner, and for any switch into
 * nest sitting. It does the transition itself through reflection on the private fields and records
 * the new state's type name on the owner. Other calls fall through to the original.
 */
using System.Reflection;
using HarmonyLib;

namespace Peltelix.HelperFarmer
{
  internal class HelperFarmerStateMachinePatch
  {
    [HarmonyPatch(typeof(HelperCleanerStateMachine), "ChangeState")]
    [HarmonyPrefix]
    [HarmonyDebug]
    private static bool ChangeState(HelperCleanerStateMachine __instance, StateBase<HelperCleanerStateMachine> newState)
    {
      if (!__instance.Owner.isActivated && newState.GetType().Name != "HelperFarmerNestSittingState")
      {
        return true;
      }

      __instance.Owner.currentStateName = newState.GetType().Name;
      var backingFieldIsTransition = typeof(HelperCleanerStateMachine)
        .GetField("isTransition", BindingFlags.Instance | BindingFlags.NonPublic);
      var backingFieldPreviousState = typeof(HelperCleanerStateMachine)
        .GetField("<PreviousState>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
      var backingFieldCurrentState = typeof(HelperCleanerStateMachine)
        .GetField("<CurrentState>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
      backingFieldIsTransition.SetValue(__instance, true);
      // The old state exits before the swap and the new one enters after it; an OnEnter that
      // itself changes state, as idle does, nests a full transition inside this one.
      __instance.CurrentState.OnExit();
      backingFieldPreviousState.SetValue(__instance, __instance.CurrentState);
      backingFieldCurrentState.SetValue(__instance, newState);
      __instance.CurrentState.OnEnter();
      backingFieldIsTransition.SetValue(__instance, false);

      return false;
    }
  }
}
