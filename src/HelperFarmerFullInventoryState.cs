/*
 * Parks the helper while its container is full. Entry sets the HelperInventoryFull agent property
 * with false and raises isInventoryFull; exit calls it with its default argument and clears the
 * flag. The container-change patch decides when this state is entered and left.
 */
using DG.Tweening;
using UnityEngine;

namespace Peltelix.HelperFarmer
{
  public class HelperFarmerFullInventoryState : StateBase<HelperCleanerStateMachine>
  {
    private HelperCleaner Owner => stateMachine.Owner;

    public HelperFarmerFullInventoryState(HelperCleanerStateMachine newStateMachine) : base(newStateMachine)
    {
    }


    public override void OnEnter()
    {
      Owner.SetAgentProperty(HelperBase.AgentStopProperty.HelperInventoryFull, false);
      Owner.isInventoryFull.Value = true;
    }

    public override void OnExit()
    {
      Owner.SetAgentProperty(HelperBase.AgentStopProperty.HelperInventoryFull);
      Owner.isInventoryFull.Value = false;
    }

    public override void ExecutePerFrame()
    {
      Owner.SetAnimatorMoveSpeed();
    }

    public override void ExecutePerSecond()
    {
    }
  }
}
