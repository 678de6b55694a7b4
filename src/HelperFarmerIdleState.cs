/*
 * A decision point with no lasting behaviour: OnEnter always moves on at once. It goes to walking
 * toward a handed-in task, or toward a task fetched from HelpersManager, or, when there is none,
 * back toward the default position.
 */
using DG.Tweening;
using UnityEngine;

namespace Peltelix.HelperFarmer
{
  public class HelperFarmerIdleState : StateBase<HelperCleanerStateMachine>
  {
    /// <summary>
    /// Set only by the two-argument constructor; when present, no new task is requested.
    /// </summary>
    private HelperTaskFarm externalTask;

    private HelperCleaner Owner => stateMachine.Owner;

    public HelperFarmerIdleState(HelperCleanerStateMachine newStateMachine) : base(newStateMachine)
    {
    }

    public HelperFarmerIdleState(HelperCleanerStateMachine newStateMachine, HelperTaskFarm task) : base(newStateMachine)
    {
      externalTask = task;
    }

    public override void OnEnter()
    {
      if (externalTask != null)
      {
        stateMachine.ChangeState(new HelperFarmerMoveToState(stateMachine, externalTask));
      }
      else
      {
        HelperTaskFarm farmerTask = HelpersManager.Instance.GiveFarmerTask(Owner);
        if (farmerTask != null)
        {
          stateMachine.ChangeState(new HelperFarmerMoveToState(stateMachine, farmerTask));
        }
        else
        {
          stateMachine.ChangeState(new HelperFarmerMoveToDefaultPosState(stateMachine));
        }
      }
    }

    public override void ExecutePerFrame()
    {
      Owner.SetAnimatorMoveSpeed();
    }

    public override void OnExit()
    {
    }

    public override void ExecutePerSecond()
    {
    }
  }
}
