/*
 * Keeps the helper parked at its nest with the agent disabled. Entry plays the NestSit animation,
 * optionally jumps onto defaultPos, and plays a sound when a local player exists. Each second,
 * while activated and not already jumping, it asks for a farm task. Once one is found it jumps to
 * landingPos, waits out the jump, re-enables the agent and hands the task to idle.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Peltelix.HelperFarmer
{
  public class HelperFarmerNestSittingState : StateBase<HelperCleanerStateMachine>
  {
    private bool invokeJumpOnEnter;
    /// <summary>
    /// Set on the first jump-off so later ticks neither request tasks nor start a second jump.
    /// </summary>
    private bool jumpInvoked;
    /// <summary>
    /// Shared by the jump tween, the rotation tween and the wait in JumpOff, so the agent comes
    /// back only after the helper lands.
    /// </summary>
    private float jumpDuration = 1.2f;
    private HelperTaskFarm task;
    private HelperCleaner Owner => stateMachine.Owner;

    public HelperFarmerNestSittingState(HelperCleanerStateMachine newStateMachine, bool newInvokeJumpOnEnter = true) :
      base(newStateMachine)
    {
      invokeJumpOnEnter = newInvokeJumpOnEnter;
    }

    public override void OnEnter()
    {
      Owner.agent.enabled = false;
      Owner.animator.SetBool("NestSit", true);
      if (invokeJumpOnEnter)
      {
        DoJump(Owner.defaultPos);
      }

      if (PlayerManager.Instance.isLocalPlayerSpawned)
      {
        SoundManager.Instance.PlayServerRpc((SoundEvent) 8010, Owner.transform.position);
      }
    }

    public override void OnExit()
    {
    }

    IEnumerator JumpOff()
    {
      jumpInvoked = true;
      DoJump(Owner.landingPos.position);
      Owner.animator.SetBool("NestSit", false);

      if (PlayerManager.Instance.isLocalPlayerSpawned)
      {
        SoundManager.Instance.PlayServerRpc((SoundEvent) 8000, Owner.transform.position);
      }

      yield return new WaitForSeconds(jumpDuration);
      Owner.agent.enabled = true;
      // Passes the task found in the nest so idle moves to it without asking again; a helper
      // deactivated during the jump has already left this state to go home.
      if (stateMachine.CurrentState == this)
        stateMachine.ChangeState(new HelperFarmerIdleState(stateMachine, task));
    }

    void DoJump(Vector3 endPos)
    {
      Owner.networkAnimator.SetTrigger("Jump");
      Owner.transform.DOJump(endPos, 1f, 1, jumpDuration);
      Owner.transform.DORotate(Owner.defaultRot, jumpDuration);
    }

    public override void ExecutePerFrame()
    {
      Owner.SetAnimatorMoveSpeed();
    }

    public override void ExecutePerSecond()
    {
      if (jumpInvoked || !Owner.isActivated)
        return;

      task = HelpersManager.Instance.GiveFarmerTask(Owner);
      if (task != null)
      {
        Owner.StartCoroutine(JumpOff());
      }
    }
  }
}
