/*
 * Exposes Saga.PacketMessage to Lua: reg fills the type table with two static functions and three
 * read-only constants, then builds the metatable. Each callback reads its arguments from Lua stack
 * slots by position, calls the C# code, pushes one result and returns 1, the number of values
 * pushed. On an exception it raises a Lua error instead.
 */
using System;
using System.Collections.Generic;
using LuaInterface;
using SLua;

public class Lua_Saga_PacketMessage : LuaObject
{
    public Lua_Saga_PacketMessage()
    {}
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Create_s(IntPtr l)
    {
        try
        {
            int arg0;
            // Stack slots 1 to 3 map to Create's three parameters in that order.
            checkType(l, 1, out arg0);
            Dictionary<string, object> arg1;
            checkType(l, 2, out arg1);
            int arg2;
            checkType(l, 3, out arg2);
            var o = Saga.PacketMessage.Create(arg0, arg1, arg2);
            pushValue(l, o);
            return 1;
        }
        catch(Exception e)
        {
            // e.ToString() carries the stack trace as well as the message into the Lua error text.
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Deserialize_s(IntPtr l)
    {
        try
        {
            Dictionary<string, object> arg0;
            checkType(l, 1, out arg0);
            var o = Saga.PacketMessage.Deserialize(arg0);
            pushValue(l, o);
            return 1;
        }
        catch(Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_DEFAULT_TIMEOUT(IntPtr l)
    {
        try {
            // The value is a literal here, so Lua sees this number, not one read from the C# type
            // at run time.
            pushValue(l, 30);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_PAY_TIMEOUT(IntPtr l)
    {
        try {
            pushValue(l, 10);
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_SEQUENCE_ID_KEY(IntPtr l)
    {
        try {
            pushValue(l, "sequence");
            return 1;
        } catch (Exception e) {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    public static void reg(IntPtr l)
    {
        getTypeTable(l, "Saga.PacketMessage");
        addMember(l, Create_s);
        addMember(l, Deserialize_s);
        // A null setter and false register the constant as a static, read-only member.
        addMember(l, "DEFAULT_TIMEOUT", get_DEFAULT_TIMEOUT, null, false);
        addMember(l, "PAY_TIMEOUT", get_PAY_TIMEOUT, null, false);
        addMember(l, "SEQUENCE_ID_KEY", get_SEQUENCE_ID_KEY, null, false);
        // Naming Saga.Message as the base type links this metatable to the one for that type.
        createTypeMetatable(l, null, typeof(Saga.PacketMessage), typeof(Saga.Message));
    }
}
