/*
 * Static checks of the player's resources against caps: mana, stamina and gem caps come from the
 * common master data, equipment from the player's own maximum, and item counts from itemHolder.
 * The mana, stamina, gem and equipment checks report true once the current value reaches its cap.
 */
namespace Saga {

public class LimitChecker {
	public static bool IsManaLimit() {
		return GameManager.Instance.master.CommonMaster.Data.MANA_LIMIT <= GameManager.GetPlayer().mana;
	}
	public static bool IsStaminaLimit() {
		return GameManager.Instance.master.CommonMaster.Data.STAMINA_LIMIT <= GameManager.GetPlayer().stamina;
	}
	public static bool IsGemLimit() {
		return GameManager.Instance.master.CommonMaster.Data.GEM_LIMIT <= GameManager.GetPlayer().gem;
	}
	/// <summary>
	/// Tests the total after adding _amount, so landing exactly on the cap is still allowed; e.g.
	/// cap 100, holding 95, adding 5 gives false and adding 6 gives true.
	/// </summary>
	public static bool WillGemLimit(int _amount) {
		return GameManager.Instance.master.CommonMaster.Data.GEM_LIMIT < GameManager.GetPlayer().gem + _amount;
	}
	public static bool IsEquipmentLimit() {
		return GameManager.GetPlayer().equipmentMax <= GameManager.Instance.equipmentHolder.GetCount();
	}
	public static bool IsItemLimit(int _id, int _amount) {
		Item item = GameManager.Instance.itemHolder.Get(_id);
		// Returns false for any item not currently held, whatever _amount is; with maxAmount 99,
		// holding 98 and adding 2 gives true.
		return 0 < item.amount && item.maxAmount < item.amount + _amount;
	}
	public static bool IsShopItemLimit(ShopItem _item) {
		Item item = GameManager.Instance.itemHolder.Get(_item.contentId);
		// True once the held amount reaches the shop entry's own amountMax, which can differ from
		// the item's maxAmount.
		return _item.amountMax <= item.amount;
	}
}

}
