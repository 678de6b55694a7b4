// Stand-in for the farming game's own classes (global namespace): the members the plug-in calls, doing
// the game's part plainly on one host. Its content (items, prefabs, managers, beds, tables) is in GameContent.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.AI;

public class ItemData : ScriptableObject
{
  public enum Type { Tool, Consumable, Wares }

  public ushort id;
  public Sprite icon;
  public Type type;
  public int maxStack, maxCharge, durability, durabilityPerHit, durabilityDecreasePerRepair, price, levelDependant, questDependant;
  public bool playerCantSell, playerCantDrop, buyByOne, quest, shopItem, alchemicalIngredient, commonLootItem, doNotSave;
  public GameObject collectiblePrefab, fpPrefab, tpPrefab, netPrefab;
  public ItemData containerClean, containerDirty;
  public string itemDescription;
}

public class ItemDataHub : ScriptableObject
{
  public ItemData[] itemData;
}

// One item in a container; id 0 is no item.
public struct Item
{
  public uint id;
  public ushort dataId;
  public int durability, charge, amount;
}

public class ItemManager : MonoBehaviour
{
  public static ItemManager Instance;
  public ItemDataHub itemDataHub;

  public void Awake() => Instance = this;

  public void GetItemData(uint id, ref ItemData itemData) => GetItemData((ushort)id, out itemData);

  public bool GetItemData(ushort id, out ItemData itemData) =>
    (itemData = itemDataHub.itemData.FirstOrDefault(data => data.id == id)) != null;
}

public class ContainerRef
{
  public ContainerNet containerNet = new ContainerNet();
}

public class ContainerNet
{
  static uint lastId;
  public int capacity = 6;
  public readonly List<Item> items = new List<Item>();
  public event Action OnContainerChanged;

  public bool IsFull() => items.Count >= capacity;

  public void AddItem(Item item)
  {
    item.id = ++lastId;
    items.Add(item);
    OnContainerChanged?.Invoke();
  }

  public void SetItemById(uint id, Item item)
  {
    items[items.FindIndex(found => found.id == id)] = item;
    OnContainerChanged?.Invoke();
  }

  public void RemoveItemById(uint id)
  {
    items.RemoveAll(found => found.id == id);
    OnContainerChanged?.Invoke();
  }

  public int GetItemAmount(ushort dataId) => items.Where(item => item.dataId == dataId).Sum(item => item.amount);

  public void RemoveAmount(ushort dataId, int amount)
  {
    for (var i = items.Count - 1; i >= 0 && amount > 0; i--)
      if (items[i].dataId == dataId)
      {
        var stack = items[i];
        var taken = Math.Min(stack.amount, amount);
        stack.amount -= taken;
        amount -= taken;
        if (stack.amount > 0)
          items[i] = stack;
        else
          items.RemoveAt(i);
      }
    OnContainerChanged?.Invoke();
  }
}

public class GardenBed : NetworkBehaviour
{
  public enum State { Plowed, Hoed }

  public NetworkVariable<State> state = new NetworkVariable<State>(State.Plowed);
  public NetworkVariable<bool> isWatered = new NetworkVariable<bool>(), isFertilized = new NetworkVariable<bool>();
  private int targetHoeHitCount = 3;
  private int hoeHitCount;

  public void PlowBedServerRpc(int strokes)
  {
    hoeHitCount += strokes;
    if (hoeHitCount >= targetHoeHitCount)
      state.Value = State.Hoed;
  }
}

public class GardenManager : MonoBehaviour
{
  public static GardenManager Instance;
  public GardenBed[] gardenBeds;

  public void Awake()
  {
    if (Instance == null)
      Instance = this;
  }
}

public class HelperTaskBase { }

public abstract class StateBase<T>
{
  protected T stateMachine;
  protected StateBase(T stateMachine) => this.stateMachine = stateMachine;
  public abstract void OnEnter();
  public abstract void OnExit();
  public abstract void ExecutePerFrame();
  public abstract void ExecutePerSecond();
}

public class HelperCleanerStateMachine
{
  private bool isTransition;
  public HelperCleaner Owner { get; }
  public StateBase<HelperCleanerStateMachine> CurrentState { get; private set; }
  public StateBase<HelperCleanerStateMachine> PreviousState { get; private set; }

  public HelperCleanerStateMachine(HelperCleaner owner) => Owner = owner;

  public void SetInitState(StateBase<HelperCleanerStateMachine> state)
  {
    CurrentState = state;
    state.OnEnter();
  }

  public void ChangeState(StateBase<HelperCleanerStateMachine> newState)
  {
    isTransition = true;
    CurrentState.OnExit();
    PreviousState = CurrentState;
    CurrentState = newState;
    newState.OnEnter();
    isTransition = false;
  }
}

// The cleaner's own state: it waits where it is (cleaning is not part of this stand-in).
public class HelperCleanerIdleState : StateBase<HelperCleanerStateMachine>
{
  public HelperCleanerIdleState(HelperCleanerStateMachine stateMachine) : base(stateMachine) { }
  public override void OnEnter() { }
  public override void OnExit() { }
  public override void ExecutePerFrame() => stateMachine.Owner.SetAnimatorMoveSpeed();
  public override void ExecutePerSecond() { }
}

public abstract class HelperBase : NetworkBehaviour
{
  public enum AgentStopProperty { HelperInventoryFull }

  readonly HashSet<AgentStopProperty> agentStops = new HashSet<AgentStopProperty>();
  public Vector3 defaultPos, defaultRot;
  public Transform landingPos;
  public float targetDetectDistance = 0.5f;
  public NavMeshAgent agent;
  public Animator animator;
  public NetworkAnimator networkAnimator;
  public bool isActivated;
  public string currentStateName;
  public NetworkVariable<bool> isInventoryFull = new NetworkVariable<bool>();
  public event Action OnDespawn;

  // False stops the agent for that reason, true frees it again.
  public void SetAgentProperty(AgentStopProperty property, bool value = true)
  {
    if (value)
      agentStops.Remove(property);
    else
      agentStops.Add(property);
    agent.isStopped = !CanMove();
  }

  public bool CanMove() => agentStops.Count == 0;

  public void SetAnimatorMoveSpeed() => animator.SetFloat("MoveSpeed", agent.isStopped ? 0 : agent.speed);

  public override void OnNetworkDespawn() => OnDespawn?.Invoke();
}

public class HelperCleaner : HelperBase
{
  public ContainerRef containerRef = new ContainerRef();
  private HelperCleanerStateMachine stateMachine;
  float secondTimer;

  public override void OnNetworkSpawn()
  {
    stateMachine = new HelperCleanerStateMachine(this);
    stateMachine.SetInitState(new HelperCleanerIdleState(stateMachine));
    containerRef.containerNet.OnContainerChanged += CheckContainerChanged;
  }

  void Update()
  {
    if (stateMachine == null)
      return;
    stateMachine.CurrentState.ExecutePerFrame();
    if ((secondTimer += Time.deltaTime) >= 1)
    {
      secondTimer -= 1;
      stateMachine.CurrentState.ExecutePerSecond();
    }
  }

  public void Activate()
  {
    isActivated = true;
    HelpersManager.Instance.AddToTaskList(this);
  }

  public void Deactivate()
  {
    isActivated = false;
    HelpersManager.Instance.RemoveFromTaskList(this);
  }

  public void CheckContainerChanged() => isInventoryFull.Value = containerRef.containerNet.IsFull();
}

public class HelpersManager : MonoBehaviour
{
  public static HelpersManager Instance;
  public readonly List<HelperBase> taskList = new List<HelperBase>();

  void Awake() => Instance = this;

  public void AddToTaskList(HelperBase helper)
  {
    if (!taskList.Contains(helper))
      taskList.Add(helper);
  }

  public void RemoveFromTaskList(HelperBase helper) => taskList.Remove(helper);

  // The ground is flat at height 0, so the nearest point on it is straight below or above.
  public bool GetReachablePointOnNavMesh(HelperBase helper, Vector3 point, out Vector3 result)
  {
    result = new Vector3(point.x, 0, point.z);
    return true;
  }
}

public class Interactive : MonoBehaviour
{
  public string ObjectTitle;
}

public class Furniture : NetworkBehaviour
{
  public ItemData itemData;
}

public class HelperHouse : NetworkBehaviour
{
  public HelperBase helperPrefab, helper;
  public Transform nest, landingPoint;
  private Furniture furniture;

  public override void OnNetworkSpawn()
  {
    furniture = GetComponent<Furniture>();
    helper = Instantiate<HelperBase>(helperPrefab, nest.position, nest.rotation);
    helper.defaultPos = nest.position;
    helper.landingPos = landingPoint;
    helper.GetComponent<NetworkObject>().Spawn();
  }
}

public class SavedDevice
{
  public ushort itemDataId;
  public Vector3 position;
  public Quaternion rotation;
}

public class FurnitureManager : NetworkBehaviour
{
  public static FurnitureManager Instance;
  public readonly List<SavedDevice> savedDevices = new List<SavedDevice>();
  public Transform furnitureParent;
  public event Action OnFurniturePlaced;

  void Awake() => Instance = this;

  // Re-creates the saved furniture under its parent.
  public override void OnNetworkSpawn()
  {
    ItemData itemData;
    for (int i = 0; i < savedDevices.Count; i++)
    {
      SavedDevice device = savedDevices[i];
      ItemManager.Instance.GetItemData(device.itemDataId, out itemData);
      Instantiate<GameObject>(itemData.netPrefab, device.position, device.rotation, furnitureParent).GetComponent<NetworkObject>().Spawn();
    }
  }

  public void PlaceFurnitureServerRpc(uint itemDataId, Vector3 position, Quaternion rotation, ServerRpcParams serverRpcParams = default)
  {
    ItemData itemData;
    GameObject furniture;
    Item item = new Item { dataId = (ushort)itemDataId };
    ItemManager.Instance.GetItemData(item.dataId, out itemData);
    furniture = Instantiate<GameObject>(itemData.netPrefab, position, rotation);
    furniture.GetComponent<NetworkObject>().Spawn();
    OnFurniturePlaced?.Invoke();
  }
}

public class PlayerManager : MonoBehaviour
{
  public static PlayerManager Instance;
  public bool isLocalPlayerSpawned;

  void Awake() => Instance = this;
}

public enum SoundEvent { }

// There is no audio device here: a played sound is not heard.
public class SoundManager : MonoBehaviour
{
  public static SoundManager Instance;

  void Awake() => Instance = this;

  public void PlayServerRpc(SoundEvent soundEvent, Vector3 position) { }
}
