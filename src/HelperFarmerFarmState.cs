/*
 * Works one garden bed for a farmer helper. On entry with a bed it halts the agent, plays the
 * Cleanup animation, turns toward the bed and starts a coroutine on the owner. The coroutine hoes
 * while the bed stays Plowed, then waters and fertilizes it once each if the inventory allows,
 * waiting a second after each action before returning to idle. Without a bed it goes straight back
 * to idle. OnExit stops that coroutine and restores movement and animation, so any transition out
 * cleans up.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using static Peltelix.HelperFarmer.Utils;

namespace Peltelix.HelperFarmer
{
  public class HelperFarmerFarmState : StateBase<HelperCleanerStateMachine>
  {
    public HelperTaskFarm task;
    /// <summary>
    /// Kept so OnExit can stop the run started on the owner.
    /// </summary>
    private Coroutine farmCoroutine;

    private HelperCleaner Owner => stateMachine.Owner;

    public HelperFarmerFarmState(HelperCleanerStateMachine newStateMachine, HelperTaskFarm newTask) : base(
      newStateMachine)
    {
      task = newTask;
    }

    public override void ExecutePerFrame()
    {
      Owner.SetAnimatorMoveSpeed();
    }

    public override void OnEnter()
    {
      if (task.gardenBed != null)
      {
        FarmGardenBed();
      }
      else
      {
        stateMachine.ChangeState(new HelperFarmerIdleState(stateMachine));
      }
    }

    private void FarmGardenBed()
    {
      Owner.animator.SetBool("Cleanup", true);
      Owner.agent.isStopped = true;
      farmCoroutine = Owner.StartCoroutine(FarmGardenBedAfterDelay(task.gardenBed));
      // Rotation is limited to the Y axis and takes 0.5 seconds, so the helper turns in place
      // without tilting toward the bed.
      Owner.transform.DOLookAt(task.gardenBed.transform.position, 0.5f, AxisConstraint.Y);
    }

    private IEnumerator FarmGardenBedAfterDelay(GardenBed gardenBed)
    {
      while (gardenBed.state.Value == GardenBed.State.Plowed)
      {
        var plowItem = Owner.containerRef.containerNet.items.ToList().FirstOrDefault(Utils.IsHoe);
        // An id of 0 means no hoe was found; the loop then ends and the watering step starts.
        if (plowItem.id != 0)
        {
          gardenBed.PlowBedServerRpc(1);
          ItemManager.Instance.GetItemData(plowItem.dataId, out var itemData);
          // Example: durability 10 with 3 per hit leaves 7, which is written back; durability 3 is
          // not above 3, so the hoe is removed instead.
          if (plowItem.durability > itemData.durabilityPerHit)
          {
            plowItem.durability -= itemData.durabilityPerHit;
            Owner.containerRef.containerNet.SetItemById(plowItem.id, plowItem);
          }
          else
          {
            Owner.containerRef.containerNet.RemoveItemById(plowItem.id);
          }

          yield return new WaitForSeconds(1);
        }
        else
        {
          break;
        }
      }

      if (!gardenBed.isWatered.Value)
      {
        var wateringCanItem = Owner.containerRef.containerNet.items.ToList().FirstOrDefault(item => item.dataId == WATER_CAN_ID);
        if (wateringCanItem.id != 0)
        {
          ItemManager.Instance.GetItemData(wateringCanItem.dataId, out var itemData);
          
          // A can with no charge is skipped; one whose durability would run out is removed, but
          // the bed is still marked watered.
          if (wateringCanItem.charge > 0)
          {
            if (wateringCanItem.durability > itemData.durabilityPerHit)
            {
              wateringCanItem.durability -= itemData.durabilityPerHit;
              wateringCanItem.charge -= 1;
              Owner.containerRef.containerNet.SetItemById(wateringCanItem.id, wateringCanItem);
            }
            else
            {
              Owner.containerRef.containerNet.RemoveItemById(wateringCanItem.id);
            }
            
            gardenBed.isWatered.Value = true;
            yield return new WaitForSeconds(1);
          }
        }
      }

      // Needs at least one fertilizer in the container and uses exactly one.
      if (!gardenBed.isFertilized.Value && Owner.containerRef.containerNet.GetItemAmount(Utils.FERTILIZER_ID) != 0)
      {
        Owner.containerRef.containerNet.RemoveAmount(FERTILIZER_ID, 1);
        gardenBed.isFertilized.Value = true;
        yield return new WaitForSeconds(1);
      }

      stateMachine.ChangeState(new HelperFarmerIdleState(stateMachine));
    }

    public override void OnExit()
    {
      // The farming run ends with the state, so it does not act for the state that follows.
      if (farmCoroutine != null)
        Owner.StopCoroutine(farmCoroutine);
      Owner.agent.enabled = true;
      Owner.agent.isStopped = false;
      Owner.animator.SetBool("Cleanup", false);
    }

    public override void ExecutePerSecond()
    {
    }
  }
}
