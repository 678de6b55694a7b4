/*
 * Shared item and house id constants; IsHoe accepts an item whose dataId matches either hoe id.
 */
namespace Peltelix.HelperFarmer
{
  public class Utils
  {
    public static ushort CLEANER_HOUSE_ID = 1156;
    public static ushort FARMER_HOUSE_ID = 8765;

    public static ushort FERTILIZER_ID = 280;


    public static bool IsHoe(Item item)
    {
      return item.dataId == HOE_ID || item.dataId == HOE_PRO_ID;
    }

    public static ushort HOE_PRO_ID = 307;
    public static ushort HOE_ID = 302;

    public static ushort WATER_CAN_ID = 303;
  }
}
