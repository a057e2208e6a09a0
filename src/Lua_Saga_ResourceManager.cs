/*
 * Lets Lua scripts drive Saga.ResourceManager through SLua: each Lua-callable function reads its
 * arguments off the Lua stack by slot, calls the matching ResourceManager member, pushes any
 * result and returns the number of values pushed. Instance wrappers take the receiver from slot 1
 * with checkSelf, so their own arguments start at slot 2. Wrappers whose names end in _s call
 * static members and read from slot 1. Each Lua-callable wrapper turns a thrown exception into a
 * Lua error. reg builds the Lua type table once per state from every wrapper, four static
 * properties and the constructor.
 */
using System;
using SLua;
using LuaInterface;
using System.Collections.Generic;
using UnityEngine;
using Frog.AssetBundles;
using Saga;
/// <summary>
/// Lua binding for ResourceManager. Asset loads take a Lua function as their callback, and static
/// members are called on the class table, instance members on ResourceManager.Instance.
/// </summary>
public class Lua_Saga_ResourceManager : LuaObject {
	/// <summary>
	/// The attribute lets native Lua call this static method through a function pointer, which
	/// ahead-of-time compiled builds need. Every call from Lua builds a new ResourceManager here
	/// and pushes it as the single return value.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int constructor(System.IntPtr l) {
		try {
			var ret = new Saga.ResourceManager();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			// ToString carries the exception type, message and stack trace into the Lua error
			// text. Returning 0 tells Lua that no values were pushed.
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Slot 1 must hold a ResourceManager, which checkSelf casts. Slot 2 is the URL and slot 3 the
	/// hash, both read as strings. Nothing is pushed because the call is void.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetResUrl(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resUrl);
			SLua.LuaObject.checkType(l, 3, out string resHash);
			self.SetResUrl(resUrl, resHash);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Resolves eight overloads by trying argument shapes in order: first the single path with an
	/// AssetType, then the path-to-type dictionary, each from most to fewest arguments. No branch
	/// pushes a value, so loaded results reach Lua only through a callback when one is given.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetAssetBundle(System.IntPtr l) {
		try {
			// argc counts every stack value, the receiver included. matchType starts at slot 2, so
			// the number of types it checks is argc minus one. For rm:GetAssetBundle("a", t,
			// true), argc is 4 and only the three-type branch fits. Five arguments give argc 6 and
			// reach the first branch.
			int argc = LuaDLL.lua_gettop(l);
			// Widest single-path form: path, AssetType, withUnload flag, callback and unloadFile
			// flag, in slots 2 to 6.
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(AssetType), typeof(bool), typeof(System.Action<UnityEngine.Object>), typeof(bool))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string assetPath);
				SLua.LuaObject.checkEnum<AssetType>(l, 3, out AssetType assetType);
				SLua.LuaObject.checkType(l, 4, out bool withUnload);
				// checkDelegate wraps the Lua function in slot 5 as an Action<UnityEngine.Object>
				// so the manager can invoke it when the load finishes.
				SLua.LuaDelegation.checkDelegate(l, 5, out System.Action<UnityEngine.Object> callback);
				SLua.LuaObject.checkType(l, 6, out bool unloadFile);
				self.GetAssetBundle(assetPath, assetType, withUnload, callback, unloadFile);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(AssetType), typeof(bool), typeof(System.Action<UnityEngine.Object>))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string assetPath);
				SLua.LuaObject.checkEnum<AssetType>(l, 3, out AssetType assetType);
				SLua.LuaObject.checkType(l, 4, out bool withUnload);
				SLua.LuaDelegation.checkDelegate(l, 5, out System.Action<UnityEngine.Object> callback);
				self.GetAssetBundle(assetPath, assetType, withUnload, callback);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(AssetType), typeof(bool))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string assetPath);
				SLua.LuaObject.checkEnum<AssetType>(l, 3, out AssetType assetType);
				SLua.LuaObject.checkType(l, 4, out bool withUnload);
				self.GetAssetBundle(assetPath, assetType, withUnload);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(AssetType))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string assetPath);
				SLua.LuaObject.checkEnum<AssetType>(l, 3, out AssetType assetType);
				self.GetAssetBundle(assetPath, assetType);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.Dictionary<string,AssetType>), typeof(bool), typeof(System.Action<string[]>), typeof(bool))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Collections.Generic.Dictionary<string,AssetType>>(l, 2, out System.Collections.Generic.Dictionary<string,AssetType> assetPaths);
				SLua.LuaObject.checkType(l, 3, out bool withUnload);
				// The batch callback receives a string array rather than a single loaded object.
				SLua.LuaDelegation.checkDelegate(l, 4, out System.Action<string[]> callback);
				SLua.LuaObject.checkType(l, 5, out bool unloadFile);
				self.GetAssetBundle(assetPaths, withUnload, callback, unloadFile);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.Dictionary<string,AssetType>), typeof(bool), typeof(System.Action<string[]>))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Collections.Generic.Dictionary<string,AssetType>>(l, 2, out System.Collections.Generic.Dictionary<string,AssetType> assetPaths);
				SLua.LuaObject.checkType(l, 3, out bool withUnload);
				SLua.LuaDelegation.checkDelegate(l, 4, out System.Action<string[]> callback);
				self.GetAssetBundle(assetPaths, withUnload, callback);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.Dictionary<string,AssetType>), typeof(bool))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Collections.Generic.Dictionary<string,AssetType>>(l, 2, out System.Collections.Generic.Dictionary<string,AssetType> assetPaths);
				SLua.LuaObject.checkType(l, 3, out bool withUnload);
				self.GetAssetBundle(assetPaths, withUnload);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(System.Collections.Generic.Dictionary<string,AssetType>))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType<System.Collections.Generic.Dictionary<string,AssetType>>(l, 2, out System.Collections.Generic.Dictionary<string,AssetType> assetPaths);
				self.GetAssetBundle(assetPaths);
				return 0;
			}
			// Reached when no branch matched, for example a wrong argument count or a first
			// argument that is neither a string nor a dictionary. No GetAssetBundle overload is
			// called.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the path from slot 2 and pushes IsCached's answer back as one Lua value.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsCached(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string path);
			var ret = self.IsCached(path);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, so there is no receiver: charId is slot 1 and step is slot 2. reg strips the _s
	/// suffix, so Lua calls this as GetCharacterAssetPath.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetCharacterAssetPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int charId);
			SLua.LuaObject.checkType(l, 2, out int step);
			var ret = Saga.ResourceManager.GetCharacterAssetPath(charId, step);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the same two integer arguments as the path lookup above, but pushes the file name from
	/// the static GetCharacterAssetFileName.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetCharacterAssetFileName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int charId);
			SLua.LuaObject.checkType(l, 2, out int step);
			var ret = Saga.ResourceManager.GetCharacterAssetFileName(charId, step);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes charId, step and a Lua function from slots 2 to 4. The function becomes an
	/// Action&lt;Sprite&gt; passed to LoadCharacterIcon, and the method's immediate return value is
	/// pushed as well.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadCharacterIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int charId);
			SLua.LuaObject.checkType(l, 3, out int step);
			SLua.LuaDelegation.checkDelegate(l, 4, out System.Action<UnityEngine.Sprite> callback);
			var ret = self.LoadCharacterIcon(charId, step, callback);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the same ids as LoadCharacterIcon but no callback. Whatever FetchCharacterIcon returns
	/// at once is pushed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchCharacterIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int charId);
			SLua.LuaObject.checkType(l, 3, out int step);
			var ret = self.FetchCharacterIcon(charId, step);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The category enum is pushed as its integer value, so Lua receives a number, not a name.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int JudgeItemCategory_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.JudgeItemCategory(itemId);
			SLua.LuaObject.pushEnum(l, (int)ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static lookup keyed by the item id in slot 1 alone.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetItemAssetPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.GetItemAssetPath(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with the same single id argument as GetItemAssetPath. It pushes the file name
	/// instead of the path.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetItemAssetFileName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.GetItemAssetFileName(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with the item id in slot 1. The pushed value comes straight from GetEquipAtlasName.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetEquipAtlasName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.GetEquipAtlasName(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static overload pair resolved by count from slot 1, because there is no receiver. The (id,
	/// icon) form needs argc 2 and is tried first. A bare id needs argc 1.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetItemResName_s(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 1, typeof(int), typeof(bool))) {
				SLua.LuaObject.checkType(l, 1, out int itemId);
				SLua.LuaObject.checkType(l, 2, out bool icon);
				var ret = Saga.ResourceManager.GetItemResName(itemId, icon);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			else if (SLua.LuaObject.matchType(l, argc, 1, typeof(int))) {
				SLua.LuaObject.checkType(l, 1, out int itemId);
				var ret = Saga.ResourceManager.GetItemResName(itemId);
				SLua.LuaObject.pushValue(l, ret);
				return 1;
			}
			// Any other count or types, such as a string id or three arguments, ends here without
			// calling GetItemResName.
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Item id in slot 2 and Sprite callback in slot 3. LoadItemIcon's own return value is pushed,
	/// while the sprite arrives later through the callback.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadItemIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int itemId);
			SLua.LuaDelegation.checkDelegate(l, 3, out System.Action<UnityEngine.Sprite> callback);
			var ret = self.LoadItemIcon(itemId, callback);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes only the item id, with no callback. The immediate FetchItemIcon result is the single
	/// return value.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchItemIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int itemId);
			var ret = self.FetchItemIcon(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with one integer in slot 1 passed on to GetTokenAssetPath.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetTokenAssetPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.GetTokenAssetPath(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with one integer in slot 1. It pushes the file name from GetTokenAssetFileName.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetTokenAssetFileName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int tokenId);
			var ret = Saga.ResourceManager.GetTokenAssetFileName(tokenId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, keyed by the item id in slot 1. The mask path lookup below takes the same id.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetLargeItemAssetBasePath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.GetLargeItemAssetBasePath(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with the same single id as the base path lookup above.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetLargeItemAssetMaskPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.GetLargeItemAssetMaskPath(itemId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushes the orb category as an integer. That number can be passed back unchanged as the
	/// OrbCategory argument of GetOrbBaseItemId, FetchOrbFrame and the orb frame lookups, which
	/// read it with checkEnum.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int JudgeOrbCategory_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			var ret = Saga.ResourceManager.JudgeOrbCategory(itemId);
			SLua.LuaObject.pushEnum(l, (int)ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Item id in slot 1 and an OrbCategory number in slot 2, converted by checkEnum before the
	/// static call.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOrbBaseItemId_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int itemId);
			SLua.LuaObject.checkEnum<Saga.ItemConst.OrbCategory>(l, 2, out Saga.ItemConst.OrbCategory orbCategory);
			var ret = Saga.ResourceManager.GetOrbBaseItemId(itemId, orbCategory);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// contentType and contentId are both integers, in slots 1 and 2. The same pair feeds
	/// LoadOtherItemIcon, FetchOtherItemIcon and the file and resource name lookups.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOtherItemAssetPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int contentType);
			SLua.LuaObject.checkType(l, 2, out int contentId);
			var ret = Saga.ResourceManager.GetOtherItemAssetPath(contentType, contentId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Instance form of the content pair: contentType in slot 2, contentId in slot 3 and the Sprite
	/// callback in slot 4. LoadOtherItemIcon's immediate return value is pushed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadOtherItemIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int contentType);
			SLua.LuaObject.checkType(l, 3, out int contentId);
			SLua.LuaDelegation.checkDelegate(l, 4, out System.Action<UnityEngine.Sprite> callback);
			var ret = self.LoadOtherItemIcon(contentType, contentId, callback);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the content pair without a callback and pushes FetchOtherItemIcon's immediate result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchOtherItemIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int contentType);
			SLua.LuaObject.checkType(l, 3, out int contentId);
			var ret = self.FetchOtherItemIcon(contentType, contentId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with contentType in slot 1 and contentId in slot 2. It pushes the file name.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOtherItemAssetFileName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int contentType);
			SLua.LuaObject.checkType(l, 2, out int contentId);
			var ret = Saga.ResourceManager.GetOtherItemAssetFileName(contentType, contentId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with the same content pair. It pushes the resource name.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOtherItemResName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int contentType);
			SLua.LuaObject.checkType(l, 2, out int contentId);
			var ret = Saga.ResourceManager.GetOtherItemResName(contentType, contentId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes no arguments. Any values Lua passes are left unread.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetShopIconAssetPath_s(System.IntPtr l) {
		try {
			var ret = Saga.ResourceManager.GetShopIconAssetPath();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Shop icons are keyed by a resource name string in slot 2, not a numeric id. The callback in
	/// slot 3 is an Action&lt;Sprite&gt;.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadShopIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resName);
			SLua.LuaDelegation.checkDelegate(l, 3, out System.Action<UnityEngine.Sprite> callback);
			var ret = self.LoadShopIcon(resName, callback);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the same resName as LoadShopIcon without a callback and pushes FetchShopIcon's result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchShopIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resName);
			var ret = self.FetchShopIcon(resName);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static with no arguments, so extra Lua values are ignored.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetCharacterFrameAssetPath_s(System.IntPtr l) {
		try {
			var ret = Saga.ResourceManager.GetCharacterFrameAssetPath();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes an integer grade in slot 2 and pushes FetchCharacterFrame's result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchCharacterFrame(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int grade);
			var ret = self.FetchCharacterFrame(grade);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes an integer type in slot 2 and pushes FetchCharacterType's result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchCharacterType(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int type);
			var ret = self.FetchCharacterType(type);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes an integer star value in slot 2 and pushes FetchCharacterStar's result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchCharacterStar(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int star);
			var ret = self.FetchCharacterStar(star);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Keyed by a resName string in slot 2, not an id.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchCharacterDetailSprite(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resName);
			var ret = self.FetchCharacterDetailSprite(resName);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static with no arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetCharacterDetailAssetPath_s(System.IntPtr l) {
		try {
			var ret = Saga.ResourceManager.GetCharacterDetailAssetPath();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes two integers: type in slot 2 and star in slot 3, in that order.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchEquipmentFrame(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int type);
			SLua.LuaObject.checkType(l, 3, out int star);
			var ret = self.FetchEquipmentFrame(type, star);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static with no arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetEquipmentFrameAssetPath_s(System.IntPtr l) {
		try {
			var ret = Saga.ResourceManager.GetEquipmentFrameAssetPath();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the resName string from slot 2 and pushes FetchGuildSprite's result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchGuildSprite(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resName);
			var ret = self.FetchGuildSprite(resName);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static with no arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetGuildAssetPath_s(System.IntPtr l) {
		try {
			var ret = Saga.ResourceManager.GetGuildAssetPath();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes grade as an integer in slot 2 and the OrbCategory in slot 3. The category is read with
	/// checkEnum, so the number from JudgeOrbCategory fits here.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchOrbFrame(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out int grade);
			SLua.LuaObject.checkEnum<Saga.ItemConst.OrbCategory>(l, 3, out Saga.ItemConst.OrbCategory orbCategory);
			var ret = self.FetchOrbFrame(grade, orbCategory);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with only the OrbCategory in slot 1.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOrbFrameAssetPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkEnum<Saga.ItemConst.OrbCategory>(l, 1, out Saga.ItemConst.OrbCategory orbCategory);
			var ret = Saga.ResourceManager.GetOrbFrameAssetPath(orbCategory);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with only the OrbCategory in slot 1. It pushes the file name.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOrbFrameAssetFileName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkEnum<Saga.ItemConst.OrbCategory>(l, 1, out Saga.ItemConst.OrbCategory orbCategory);
			var ret = Saga.ResourceManager.GetOrbFrameAssetFileName(orbCategory);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with grade in slot 1 and OrbCategory in slot 2, the same order FetchOrbFrame uses
	/// after its receiver.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetOrbFrameResName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out int grade);
			SLua.LuaObject.checkEnum<Saga.ItemConst.OrbCategory>(l, 2, out Saga.ItemConst.OrbCategory orbCategory);
			var ret = Saga.ResourceManager.GetOrbFrameResName(grade, orbCategory);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Purchase lookups are keyed by strings, so a numeric Lua id would fail checkType rather than
	/// be converted.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetPurchaseAssetPath_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string resId);
			var ret = Saga.ResourceManager.GetPurchaseAssetPath(resId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with the string tierId in slot 1 passed to GetPurchaseAssetFileName.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetPurchaseAssetFileName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string tierId);
			var ret = Saga.ResourceManager.GetPurchaseAssetFileName(tierId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static, with the string resId in slot 1. It pushes the resource name.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetPurchaseResName_s(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 1, out string resId);
			var ret = Saga.ResourceManager.GetPurchaseResName(resId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// String resId in slot 2 and Sprite callback in slot 3. LoadPurchaseIcon's immediate return
	/// value is pushed too.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int LoadPurchaseIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resId);
			SLua.LuaDelegation.checkDelegate(l, 3, out System.Action<UnityEngine.Sprite> callback);
			var ret = self.LoadPurchaseIcon(resId, callback);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the same string resId without a callback and pushes FetchPurchaseIcon's result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchPurchaseIcon(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string resId);
			var ret = self.FetchPurchaseIcon(resId);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The caller supplies all three parts as strings: path in slot 2, fileName in slot 3 and
	/// resName in slot 4. Their order must match FetchGlobalSprite's parameters.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int FetchGlobalSprite(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string path);
			SLua.LuaObject.checkType(l, 3, out string fileName);
			SLua.LuaObject.checkType(l, 4, out string resName);
			var ret = self.FetchGlobalSprite(path, fileName, resName);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The loading state enum is pushed as its integer value.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetLoadingState(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string assetPath);
			var ret = self.GetLoadingState(assetPath);
			SLua.LuaObject.pushEnum(l, (int)ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the asset path from slot 2 and pushes IsExist's answer.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int IsExist(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string assetPath);
			var ret = self.IsExist(assetPath);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the path and AssetType and pushes nothing. Lua gets no result or completion callback
	/// from this call.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Load(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string assetPath);
			SLua.LuaObject.checkEnum<AssetType>(l, 3, out AssetType assetType);
			self.Load(assetPath, assetType);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the asset path and pushes whatever Fetch returns for it.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Fetch(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string assetPath);
			var ret = self.Fetch(assetPath);
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Overload pair: (path, isUnload) needs argc 3 and is tried first, a bare path needs argc 2.
	/// Any other shape raises the no-match error.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Unload(System.IntPtr l) {
		try {
			int argc = LuaDLL.lua_gettop(l);
			if (SLua.LuaObject.matchType(l, argc, 2, typeof(string), typeof(bool))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string assetPath);
				SLua.LuaObject.checkType(l, 3, out bool isUnload);
				self.Unload(assetPath, isUnload);
				return 0;
			}
			else if (SLua.LuaObject.matchType(l, argc, 2, typeof(string))) {
				Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
				SLua.LuaObject.checkType(l, 2, out string assetPath);
				self.Unload(assetPath);
				return 0;
			}
			LuaDLL.luaL_error(l, "No matched override function to call");
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Takes the path from slot 2 and calls UnloadForce. Nothing is pushed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UnloadForce(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out string assetPath);
			self.UnloadForce(assetPath);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Needs only the receiver and pushes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UnloadAll(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			self.UnloadAll();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Needs only the receiver and pushes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int CheckAssetBundles(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			self.CheckAssetBundles();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The boolean in slot 2 is passed to UpdateAssetBundles. Nothing is pushed.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UpdateAssetBundles(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType(l, 2, out bool isDownload);
			self.UpdateAssetBundles(isDownload);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Needs only the receiver and pushes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int Commit(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			self.Commit();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Unlike the other receiver-only calls, CacheClear returns a value, which is pushed as the
	/// single result.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int CacheClear(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			var ret = self.CacheClear();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Needs only the receiver and pushes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ResetState(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			self.ResetState();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Pushed with pushValue rather than pushEnum, so Lua gets the return value as SLua converts
	/// its declared type.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetUpdateState(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			var ret = self.GetUpdateState();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Needs only the receiver and pushes the count.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetLoadingCount(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			var ret = self.GetLoadingCount();
			SLua.LuaObject.pushValue(l, ret);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The Lua function in slot 2 becomes an Action taking a string, a WWWErrorCode and another
	/// string, so the Lua handler receives three arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int RegisterErrorEventHandler(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Action<string,Frog.AssetBundles.WWWextention.WWWErrorCode,string> handler);
			self.RegisterErrorEventHandler(handler);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Wraps slot 2 the same way as registration. Which registered handler gets removed is decided
	/// inside UnRegisterErrorEventHandler.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int UnRegisterErrorEventHandler(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaDelegation.checkDelegate(l, 2, out System.Action<string,Frog.AssetBundles.WWWextention.WWWErrorCode,string> handler);
			self.UnRegisterErrorEventHandler(handler);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The out parameter becomes a second Lua result. In local r, p = rm:GetWWWProgress(), r is the
	/// method's return value and p is the progress float. Returning 2 tells Lua both values were
	/// pushed, in that order.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int GetWWWProgress(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			float progress;
			var ret = self.GetWWWProgress(out progress);
			SLua.LuaObject.pushValue(l, ret);
			SLua.LuaObject.pushValue(l, progress);
			return 2;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// checkType requires slot 2 to already hold an IgnoreUnloadBundleList object. A plain Lua
	/// table is not converted here.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int SetIgnoreList(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			SLua.LuaObject.checkType<Frog.AssetBundles.IgnoreUnloadBundleList>(l, 2, out Frog.AssetBundles.IgnoreUnloadBundleList list);
			self.SetIgnoreList(list);
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Needs only the receiver and pushes nothing.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int ClearIgnoreList(System.IntPtr l) {
		try {
			Saga.ResourceManager self = (Saga.ResourceManager)SLua.LuaObject.checkSelf(l);
			self.ClearIgnoreList();
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The static property getter reads no stack slots and pushes the current field value.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ResUrl(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.ResourceManager.ResUrl);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// The new value is read from slot 2. Slot 1 is not read, so any receiver Lua passes for the
	/// assignment is ignored.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ResUrl(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 2, out string v);
			Saga.ResourceManager.ResUrl = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static getter with no arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ResHash(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.ResourceManager.ResHash);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads the new string from slot 2 and assigns the static field.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ResHash(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 2, out string v);
			Saga.ResourceManager.ResHash = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static getter with no arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_DIR_IMAGE_GLOBAL(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.ResourceManager.DIR_IMAGE_GLOBAL);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads the new string from slot 2 and assigns the static field.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_DIR_IMAGE_GLOBAL(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 2, out string v);
			Saga.ResourceManager.DIR_IMAGE_GLOBAL = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Static getter with no arguments.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int get_ready(System.IntPtr l) {
		try {
			SLua.LuaObject.pushValue(l, Saga.ResourceManager.ready);
			return 1;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Reads a boolean from slot 2, so assigning a non-boolean from Lua raises an error through the
	/// catch.
	/// </summary>
	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static public int set_ready(System.IntPtr l) {
		try {
			SLua.LuaObject.checkType(l, 2, out bool v);
			Saga.ResourceManager.ready = v;
			return 0;
		}
		catch (Exception e) {
			LuaDLL.luaL_error(l, e.ToString());
			return 0;
		}
	}
	/// <summary>
	/// Every addMember call must sit between getTypeTable and createTypeMetatable, which work on
	/// the tables left on the Lua stack.
	/// </summary>
	static public void reg(System.IntPtr l) {
		// Pushes the tables for this type name, and the addMember calls below fill them.
		LuaObject.getTypeTable(l, "Saga.ResourceManager");
		// addMember with a bare function takes the Lua name from the C# method name. A trailing _s
		// marks the member as static and is stripped, so renaming a wrapper renames it in Lua.
		LuaObject.addMember(l, SetResUrl);
		LuaObject.addMember(l, GetAssetBundle);
		LuaObject.addMember(l, IsCached);
		// First static entry: GetCharacterAssetPath_s is registered under the name
		// GetCharacterAssetPath.
		LuaObject.addMember(l, GetCharacterAssetPath_s);
		LuaObject.addMember(l, GetCharacterAssetFileName_s);
		LuaObject.addMember(l, LoadCharacterIcon);
		LuaObject.addMember(l, FetchCharacterIcon);
		LuaObject.addMember(l, JudgeItemCategory_s);
		LuaObject.addMember(l, GetItemAssetPath_s);
		LuaObject.addMember(l, GetItemAssetFileName_s);
		LuaObject.addMember(l, GetEquipAtlasName_s);
		LuaObject.addMember(l, GetItemResName_s);
		LuaObject.addMember(l, LoadItemIcon);
		LuaObject.addMember(l, FetchItemIcon);
		LuaObject.addMember(l, GetTokenAssetPath_s);
		LuaObject.addMember(l, GetTokenAssetFileName_s);
		LuaObject.addMember(l, GetLargeItemAssetBasePath_s);
		LuaObject.addMember(l, GetLargeItemAssetMaskPath_s);
		LuaObject.addMember(l, JudgeOrbCategory_s);
		LuaObject.addMember(l, GetOrbBaseItemId_s);
		LuaObject.addMember(l, GetOtherItemAssetPath_s);
		LuaObject.addMember(l, LoadOtherItemIcon);
		LuaObject.addMember(l, FetchOtherItemIcon);
		LuaObject.addMember(l, GetOtherItemAssetFileName_s);
		LuaObject.addMember(l, GetOtherItemResName_s);
		LuaObject.addMember(l, GetShopIconAssetPath_s);
		LuaObject.addMember(l, LoadShopIcon);
		LuaObject.addMember(l, FetchShopIcon);
		LuaObject.addMember(l, GetCharacterFrameAssetPath_s);
		LuaObject.addMember(l, FetchCharacterFrame);
		LuaObject.addMember(l, FetchCharacterType);
		LuaObject.addMember(l, FetchCharacterStar);
		LuaObject.addMember(l, FetchCharacterDetailSprite);
		LuaObject.addMember(l, GetCharacterDetailAssetPath_s);
		LuaObject.addMember(l, FetchEquipmentFrame);
		LuaObject.addMember(l, GetEquipmentFrameAssetPath_s);
		LuaObject.addMember(l, FetchGuildSprite);
		LuaObject.addMember(l, GetGuildAssetPath_s);
		LuaObject.addMember(l, FetchOrbFrame);
		LuaObject.addMember(l, GetOrbFrameAssetPath_s);
		LuaObject.addMember(l, GetOrbFrameAssetFileName_s);
		LuaObject.addMember(l, GetOrbFrameResName_s);
		LuaObject.addMember(l, GetPurchaseAssetPath_s);
		LuaObject.addMember(l, GetPurchaseAssetFileName_s);
		LuaObject.addMember(l, GetPurchaseResName_s);
		LuaObject.addMember(l, LoadPurchaseIcon);
		LuaObject.addMember(l, FetchPurchaseIcon);
		LuaObject.addMember(l, FetchGlobalSprite);
		LuaObject.addMember(l, GetLoadingState);
		LuaObject.addMember(l, IsExist);
		LuaObject.addMember(l, Load);
		LuaObject.addMember(l, Fetch);
		LuaObject.addMember(l, Unload);
		LuaObject.addMember(l, UnloadForce);
		LuaObject.addMember(l, UnloadAll);
		LuaObject.addMember(l, CheckAssetBundles);
		LuaObject.addMember(l, UpdateAssetBundles);
		LuaObject.addMember(l, Commit);
		LuaObject.addMember(l, CacheClear);
		LuaObject.addMember(l, ResetState);
		LuaObject.addMember(l, GetUpdateState);
		LuaObject.addMember(l, GetLoadingCount);
		LuaObject.addMember(l, RegisterErrorEventHandler);
		LuaObject.addMember(l, UnRegisterErrorEventHandler);
		LuaObject.addMember(l, GetWWWProgress);
		LuaObject.addMember(l, SetIgnoreList);
		LuaObject.addMember(l, ClearIgnoreList);
		// Named properties pair a getter with a setter. The false flag registers them as static,
		// matching wrappers that read and write the static fields directly.
		LuaObject.addMember(l, "ResUrl", get_ResUrl, set_ResUrl, false);
		LuaObject.addMember(l, "ResHash", get_ResHash, set_ResHash, false);
		LuaObject.addMember(l, "DIR_IMAGE_GLOBAL", get_DIR_IMAGE_GLOBAL, set_DIR_IMAGE_GLOBAL, false);
		// ready is writable from Lua as well as readable.
		LuaObject.addMember(l, "ready", get_ready, set_ready, false);
		// Closes the type. The constructor wrapper serves calls on the class itself, and
		// Singleton<Saga.ResourceManager> is named as the parent type, so members not found here
		// are looked up on that type's table. This must come last because it consumes the tables
		// getTypeTable pushed.
		LuaObject.createTypeMetatable(l, constructor, typeof(Saga.ResourceManager), typeof(Singleton<Saga.ResourceManager>));
	}
}
