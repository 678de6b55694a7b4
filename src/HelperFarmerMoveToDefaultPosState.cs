/*
 * Walks the helper home. Each second it retargets the agent at defaultPos when movement is
 * allowed, and once within targetDetectDistance, measured in 3D, it switches to nest sitting.
 */
using DG.Tweening;

namespace Peltelix.HelperFarmer
{
  public class HelperFarmerMoveToDefaultPosState : StateBase<HelperCleanerStateMachine>
  {
    private HelperCleaner Owner => stateMachine.Owner;

    public HelperFarmerMoveToDefaultPosState(HelperCleanerStateMachine newStateMachine) : base(newStateMachine)
    {
    }


    public override void ExecutePerSecond()
    {
      if (Owner.CanMove() && Owner.agent.isActiveAndEnabled)
      {
        Owner.agent.SetDestination(Owner.defaultPos);
      }

      CheckOnNestSit();
    }

    private void CheckOnNestSit()
    {
      if (UnityEngine.Vector3.Distance(Owner.transform.position, Owner.defaultPos) <= Owner.targetDetectDistance)
      {
        stateMachine.ChangeState(new HelperFarmerNestSittingState(stateMachine));
      }
    }

    public override void ExecutePerFrame()
    {
      Owner.SetAnimatorMoveSpeed();
    }

    public override void OnEnter()
    {
      // Runs the first tick immediately so the helper starts moving, or sits down if already
      // close, without waiting a second.
      ExecutePerSecond();
    }

    public override void OnExit()
    {
    }
  }
}
