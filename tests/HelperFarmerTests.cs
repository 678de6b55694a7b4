/*
 * Tests the helper-farmer plug-in through the shared Host helpers: the injected localized strings,
 * the one-stroke plowing patch, the shop item cloned from the cleaner house, the green colouring,
 * and the farmer's state machine as simulated time passes. Every test shares the single plug-in
 * load and the scene's garden beds. A field initializer resets the beds before each test, and
 * Dispose takes active farmers out of play afterwards, so no test sees another's leftover work.
 */
using System;
using System.Linq;
using System.Reflection;
using Peltelix.HelperFarmer;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using static Host;

public class HelperFarmerTests : IDisposable
{
  const string Nest = "HelperFarmerNestSittingState", Walk = "HelperFarmerMoveToState";
  /// <summary>
  /// xUnit builds a fresh instance for every test, so this runs before each one and hands back the
  /// first GardenManager's beds, all plowed, dry and unfertilized.
  /// </summary>
  readonly GardenBed[] beds = ResetBeds();

  /// <summary>
  /// xUnit calls this after every test, so a farmer activated here cannot keep farming the shared
  /// beds during the next test.
  /// </summary>
  public void Dispose() => DespawnFarmers();

  [Fact]
  public void Start_InjectsTheThreeStrings()
  {
    Assert.Equal("Helper Farmer House", Text("ItemData", "ItemDataNameHelperFarmerHouse"));
    Assert.Equal("Helps with farming.", Text("ItemData", "ItemDataDescrHelperFarmerHouse"));
    Assert.Equal("Helper Farmer", Text("Interactive", "InteractiveNameHelperFarmer"));
  }

  [Fact]
  public void Start_LeavesAKeyThatIsThere_AndSkipsAMissingTable()
  {
    var inject = typeof(Plugin).GetMethod("InjectLocalizedString", BindingFlags.Instance | BindingFlags.NonPublic);
    // An existing key keeps its first value rather than taking "Other", and an unknown table is
    // skipped; a throw would surface from Invoke and fail the test.
    inject.Invoke(LoadedPlugin, new object[] { "ItemData", "ItemDataNameHelperFarmerHouse", "Other" });
    inject.Invoke(LoadedPlugin, new object[] { "NoSuchTable", "Key", "Value" });
    Assert.Equal("Helper Farmer House", Text("ItemData", "ItemDataNameHelperFarmerHouse"));
  }

  [Fact]
  public void OneStrokeFinishesABed_OnTheFirstGardenManagerOnly()
  {
    // A single stroke with argument 1 must take a bed of the first GardenManager straight to Hoed.
    beds[0].PlowBedServerRpc(1);
    Assert.Equal(GardenBed.State.Hoed, beds[0].state.Value);

    var garden = new GameObject("Garden");
    // The object stays inactive while components are added, so Unity runs the new manager's Awake
    // only after gardenBeds is assigned.
    garden.SetActive(false);
    var otherBed = garden.AddComponent<GardenBed>();
    garden.AddComponent<GardenManager>().gardenBeds = new[] { otherBed };
    garden.SetActive(true);
    otherBed.PlowBedServerRpc(1);
    // The same single stroke leaves this bed at Plowed, because it belongs to a second
    // GardenManager rather than the first.
    Assert.Equal(GardenBed.State.Plowed, otherBed.state.Value);
  }

  [Fact]
  public void ShopItem8765_IsMadeFromTheCleanerHouse()
  {
    var items = ItemManager.Instance.itemDataHub.itemData;
    // The farmer item is expected to be appended as the last entry of the item list.
    ItemData cleaner = items.Single(item => item.id == 1156), farmer = items.Last();
    Assert.Equal(((ushort)8765, "ItemDataNameHelperFarmerHouse", "ItemDataDescrHelperFarmerHouse", ItemData.Type.Wares, 1800, true, 3),
      (farmer.id, farmer.name, farmer.itemDescription, farmer.type, farmer.price, farmer.shopItem, farmer.levelDependant));
    // The farmer item reuses the cleaner house's icon and all its prefabs, so only the recolouring
    // tells the two apart.
    Assert.Equal((cleaner.icon, cleaner.collectiblePrefab, cleaner.fpPrefab, cleaner.tpPrefab, cleaner.netPrefab),
      (farmer.icon, farmer.collectiblePrefab, farmer.fpPrefab, farmer.tpPrefab, farmer.netPrefab));
  }

  [Fact]
  public void APlacedFarmerHouseAndItsHelperTurnGreen_ACleanerHouseStaysAsItIs()
  {
    var farmerHouse = Place(8765);
    var cleanerHouse = Place(1156);
    Assert.Equal((Green, 8765, Green, Green, "Helper Farmer", "InteractiveNameHelperFarmer"), Look(farmerHouse));
    Assert.Equal((GameContent.NestColor, 1156, GameContent.CoatColor, GameContent.CoatColor, "Helper Cleaner", "InteractiveNameHelperCleaner"),
      Look(cleanerHouse));
  }

  [Fact]
  public void ASavedFarmerHouseLoadsGreenUnderItsParent()
  {
    // Single fails unless exactly one house sits directly under furnitureParent, the one restored
    // from the save.
    var loaded = UnityEngine.Object.FindObjectsOfType<HelperHouse>().Single(house => house.transform.parent == FurnitureManager.Instance.furnitureParent);
    Assert.Equal((Green, 8765, Green, Green, "Helper Farmer", "InteractiveNameHelperFarmer"), Look(loaded));
  }

  [Fact]
  public void AnActivatedFarmerHoesWatersAndFertilizesEveryPlowedBed_ThenSitsInItsNest()
  {
    // The numbers in the assertion below match one hoe use, one can charge and one fertilizer per
    // bed: with three beds the hoe goes from 50 to 47, the can from 10 to 7, and all 3 fertilizer
    // are used up.
    var farmer = Farmer(Hoe(50), Can(10), Fertilizer(3));
    farmer.Activate();
    Assert.True(Until(() => farmer.currentStateName == Nest));
    Assert.All(beds, bed => Assert.Equal((GardenBed.State.Hoed, true, true), (bed.state.Value, bed.isWatered.Value, bed.isFertilized.Value)));
    Assert.Equal(new[] { (302, 47, 0), (303, 97, 7) }, farmer.containerRef.containerNet.items.Select(item => ((int)item.dataId, item.durability, item.charge)));
    // Finishing the work brings the farmer back exactly to its default position.
    Assert.Equal(farmer.defaultPos, farmer.transform.position);
  }

  [Fact]
  public void FarmStep_NeedsAnActiveFarmerWithAHoe_RemovesAWornHoe_LeavesABedDryWithAnEmptyCan()
  {
    var inactive = Farmer(Hoe(50));
    var withoutHoe = Farmer(Can(10));
    withoutHoe.Activate();
    Time.Pass(3);
    // Neither an inactive farmer nor an active farmer without a hoe leaves the nest, even after 3
    // seconds pass.
    Assert.Equal((Nest, Nest), (StateName(inactive), StateName(withoutHoe)));

    // A hoe with durability 1 lasts one bed and is then removed, so only the can (303) remains.
    // The empty can leaves bed 0 dry, and bed 1 is never hoed.
    var farmer = Farmer(Hoe(1), Can(0));
    farmer.Activate();
    Assert.True(Until(() => farmer.currentStateName == Nest));
    Assert.Equal((GardenBed.State.Hoed, false, GardenBed.State.Plowed), (beds[0].state.Value, beds[0].isWatered.Value, beds[1].state.Value));
    Assert.Equal((ushort)303, farmer.containerRef.containerNet.items.Single().dataId);
  }

  [Fact]
  public void DeactivatedWhileWalkingOrFarmingItGoesHome_ActivatedOnTheWayItGoesBackToWork()
  {
    var farmer = Farmer(Hoe(50), Can(10));
    farmer.Activate();
    Assert.True(Until(() => farmer.currentStateName == Walk));
    // While the farmer walks, it is registered in the helpers' task list. Deactivating takes it
    // out again.
    Assert.Contains(farmer, HelpersManager.Instance.taskList);

    farmer.Deactivate();
    // Deactivate switches the state at once, with no time passing.
    Assert.Equal(("HelperFarmerMoveToDefaultPosState", false), (StateName(farmer), farmer.isActivated));
    Assert.DoesNotContain(farmer, HelpersManager.Instance.taskList);

    farmer.Activate();
    Assert.Equal(Walk, StateName(farmer));

    Assert.True(Until(() => farmer.currentStateName == "HelperFarmerFarmState"));
    farmer.Deactivate();
    Assert.True(Until(() => farmer.currentStateName == Nest));
    // The can still holds 10 and bed 0 stays dry, so deactivating during the farm step ends it
    // before any watering.
    Assert.Equal((false, 10), (beds[0].isWatered.Value, farmer.containerRef.containerNet.items.Last().charge));
  }

  [Fact]
  public void AFullContainerStopsTheFarmerUntilSpaceFrees_AChangeWhileWalkingRestartsTheWalk()
  {
    var farmer = Farmer(Hoe(50));
    var container = farmer.containerRef.containerNet;
    farmer.Activate();
    Assert.True(Until(() => farmer.currentStateName == Walk));
    var walk = State(farmer);
    container.AddItem(Fertilizer(1));
    Assert.Equal(Walk, StateName(farmer));
    // A change to the container during the walk replaces the walk state with a new instance even
    // though its name stays the same.
    Assert.NotSame(walk, State(farmer));

    while (!container.IsFull())
      container.AddItem(Fertilizer(1));
    // Filling the container stops the navigation agent and sets the networked full flag.
    Assert.Equal(("HelperFarmerFullInventoryState", true, true), (StateName(farmer), farmer.agent.isStopped, farmer.isInventoryFull.Value));

    container.RemoveItemById(container.items.Last().id);
    // Freeing a single slot returns the farmer to walking straight away and clears both the stop
    // and the flag.
    Assert.Equal((Walk, false, false), (StateName(farmer), farmer.agent.isStopped, farmer.isInventoryFull.Value));
  }

  [Fact]
  public void AFurniturePlacedWhileWalkingMovesTheTargetASecondLater_ADespawnedFarmerLeavesNoHandler()
  {
    var farmer = Farmer(Hoe(50));
    farmer.Activate();
    Assert.True(Until(() => farmer.currentStateName == Walk));
    Time.Pass(1);
    Assert.Equal(0.3f, farmer.agent.destination.y);

    Place(1156);
    Time.Pass(2);
    // Placing furniture leaves the walk running, and within the next two seconds the destination's
    // height changes from 0.3 to 0.
    Assert.Equal((Walk, 0f), (StateName(farmer), farmer.agent.destination.y));

    farmer.GetComponent<NetworkObject>().Despawn();
    // The private backing field of the OnFurniturePlaced event is null only when no handler is
    // subscribed, so despawning must remove the farmer's handler.
    Assert.Null(typeof(FurnitureManager).GetField("OnFurniturePlaced", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(FurnitureManager.Instance));
  }
}
