/*
 * Walks the helper to a farm task's movePos, refreshing the destination each second. Each frame it
 * switches to the farm state once the horizontal distance is within targetDetectDistance. While
 * active it listens for placed furniture and recomputes a reachable target one second later. Its
 * handlers are removed on exit or when the owner despawns.
 */
using System.Collections;
using UnityEngine;

namespace Peltelix.HelperFarmer
{
  public class HelperFarmerMoveToState : StateBase<HelperCleanerStateMachine>
  {
    private HelperTaskFarm task;

    private HelperCleaner Owner => stateMachine.Owner;

    public HelperFarmerMoveToState(HelperCleanerStateMachine newStateMachine, HelperTaskFarm newTask) : base(
      newStateMachine)
    {
      task = newTask;
    }

    private void OnFurniturePlaced()
    {
      Owner.StartCoroutine(RecalculateAfterDelay());
    }


    private IEnumerator RecalculateAfterDelay()
    {
      yield return new WaitForSeconds(1f);
      // movePos changes only when a reachable point is found; otherwise the old target stays.
      if (HelpersManager.Instance.GetReachablePointOnNavMesh(Owner, task.movePos, out var target))
      {
        task.movePos = target;
      }
    }

    public override void ExecutePerFrame()
    {
      Owner.SetAnimatorMoveSpeed();

      // Compares only x and z, so a height difference between helper and target does not stop
      // arrival.
      if (Vector2.Distance(Owner.transform.position.xz(), task.movePos.xz()) <= Owner.targetDetectDistance)
      {
        stateMachine.ChangeState(new HelperFarmerFarmState(stateMachine, task));
      }
    }

    public override void ExecutePerSecond()
    {
      if (Owner.CanMove())
      {
        Owner.agent.SetDestination(task.movePos);
      }
    }

    private void OnDespawn()
    {
      FurnitureManager.Instance.OnFurniturePlaced -= OnFurniturePlaced;
      Owner.OnDespawn -= OnDespawn;
    }

    public override void OnEnter()
    {
      Owner.OnDespawn += OnDespawn;
      FurnitureManager.Instance.OnFurniturePlaced += OnFurniturePlaced;
    }

    public override void OnExit()
    {
      Owner.OnDespawn -= OnDespawn;
      FurnitureManager.Instance.OnFurniturePlaced -= OnFurniturePlaced;
    }
  }
}
