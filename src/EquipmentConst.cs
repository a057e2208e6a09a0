

/*
 * Defines three string constants: a resource text name and two keys tied to equipment sort
 * settings.
 */
namespace Saga
{
    public class EquipmentConst
    {
        public const string RESOURCE_TEXT = "equipment";

        public const string PREFS_EQUIP_SORT_ORDERFIELD_KEY = "prefs_equip_sort_orderfield_key";

        public const string PREFS_EQUIP_SORT_ORDER_KEY = "prefs_equip_sort_order_key";
    }

}
