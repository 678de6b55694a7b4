using System;
using System.Linq;
using System.Reflection;
using Peltelix.HelperFarmer;
using Unity.Netcode;
using UnityEngine;
using Xunit;
using static Host;

public class JobTests : IDisposable
{
  const string Nest = "HelperFarmerNestSittingState", Walk = "HelperFarmerMoveToState";
  readonly GardenBed[] beds = ResetBeds();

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
    inject.Invoke(LoadedPlugin, new object[] { "ItemData", "ItemDataNameHelperFarmerHouse", "Other" });
    inject.Invoke(LoadedPlugin, new object[] { "NoSuchTable", "Key", "Value" });
    Assert.Equal("Helper Farmer House", Text("ItemData", "ItemDataNameHelperFarmerHouse"));
  }

  [Fact]
  public void OneStrokeFinishesABed_OnTheFirstGardenManagerOnly()
  {
    beds[0].PlowBedServerRpc(1);
    Assert.Equal(GardenBed.State.Hoed, beds[0].state.Value);

    var garden = new GameObject("Garden");
    garden.SetActive(false);
    var otherBed = garden.AddComponent<GardenBed>();
    garden.AddComponent<GardenManager>().gardenBeds = new[] { otherBed };
    garden.SetActive(true);
    otherBed.PlowBedServerRpc(1);
    Assert.Equal(GardenBed.State.Plowed, otherBed.state.Value);
  }

  [Fact]
  public void ShopItem8765_IsMadeFromTheCleanerHouse()
  {
    var items = ItemManager.Instance.itemDataHub.itemData;
    ItemData cleaner = items.Single(item => item.id == 1156), farmer = items.Last();
    Assert.Equal(((ushort)8765, "ItemDataNameHelperFarmerHouse", "ItemDataDescrHelperFarmerHouse", ItemData.Type.Wares, 1800, true, 3),
      (farmer.id, farmer.name, farmer.itemDescription, farmer.type, farmer.price, farmer.shopItem, farmer.levelDependant));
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
    var loaded = UnityEngine.Object.FindObjectsOfType<HelperHouse>().Single(house => house.transform.parent == FurnitureManager.Instance.furnitureParent);
    Assert.Equal((Green, 8765, Green, Green, "Helper Farmer", "InteractiveNameHelperFarmer"), Look(loaded));
  }
}
