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
}
