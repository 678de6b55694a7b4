/*
 * GiveFarmerTask returns null when the container holds no hoe, and otherwise a task for the first
 * garden bed in the Plowed state, or null if there is none. xz projects a vector onto the
 * horizontal plane, so (1, 2, 3) gives (1, 3).
 */
using System.Linq;
using UnityEngine;
using static Peltelix.HelperFarmer.Utils;

namespace Peltelix.HelperFarmer
{
  public static class MyExt
  {
    public static HelperTaskFarm GiveFarmerTask(this HelpersManager target, HelperCleaner owner)
    {
      var gardenManager = GardenManager.Instance;
      var item = owner.containerRef.containerNet.items.ToList().FirstOrDefault(IsHoe);
      if (item.id == 0)
      {
        return null;
      }

      foreach (var gardenBed in gardenManager.gardenBeds)
      {
        if (gardenBed.state.Value == GardenBed.State.Plowed)
        {
          return new HelperTaskFarm(gardenBed.transform.position, gardenBed);
        }
      }

      return null;
    }

    public static Vector2 xz(this Vector3 vector) => new Vector2(vector.x, vector.z);
  }
}
