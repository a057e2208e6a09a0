/*
 * Exposes Saga.Message to Lua scripts by wrapping its static Factory method and its properties as
 * Lua-callable functions, then registering them on a type table in reg. Each wrapper reads
 * arguments from the Lua stack, calls the matching Message member, and pushes any result back.
 * Each wrapper catches every exception and turns it into a Lua error carrying the exception text.
 * Nothing is reachable from Lua until reg has run against the state.
 */
using System;
using LuaInterface;
using Saga;

/// <summary>
/// Holds no state of its own; every wrapper is static and works only on the Lua state pointer it is
/// handed, so the same functions serve every Lua-side Message instance.
/// </summary>
public class Lua_Saga_Message : SLua.LuaObject
{
    /// <summary>
    /// Static entry point: takes one byte array from the first stack slot, passes it to
    /// Message.Factory, and returns whatever that yields to Lua. There is no self argument here, so
    /// the payload sits at index 1, not index 2 as in the setters.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int Factory_s(IntPtr l)
    {
        try
        {
            byte[] a1;
            // A Lua value that checkType cannot convert to byte[] fails here and ends up in the
            // catch below as a Lua error.
            checkType(l, 1, out a1);
            var ret = Message.Factory(a1);
            pushValue(l, ret);
            // By the Lua C-function convention, the returned integer is the count of values
            // pushed, so 1 means Lua receives exactly the Factory result.
            return 1;
        }
        catch (Exception e)
        {
            // e.ToString() includes the exception type, message and stack trace, so the Lua error
            // text carries the full managed failure, not just its message.
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// Getter pattern shared by every get_ wrapper: the Message instance is resolved from stack
    /// slot 1 by checkSelf, the property value is pushed, and 1 is returned as the result count.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_PacketData(IntPtr l)
    {
        try
        {
            // The cast assumes checkSelf yielded a Saga.Message; any other object raises
            // InvalidCastException, which the catch reports to Lua.
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.PacketData);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_PacketType(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.PacketType);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// Setter pattern shared by every set_ wrapper: slot 1 is the instance, slot 2 the assigned
    /// value, and 0 is returned because nothing is pushed back to Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_PacketType(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            int v;
            // For an int property the Lua number must convert through checkType; a failed
            // conversion stops before the assignment, so the property keeps its old value.
            checkType(l, 2, out v);
            self.PacketType = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_MessageData(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.MessageData);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_MessageData(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            // The assigned Lua value has to convert to a string-to-object dictionary; the whole
            // dictionary replaces MessageData rather than being merged into it.
            System.Collections.Generic.Dictionary<string, object> v;
            checkType(l, 2, out v);
            self.MessageData = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_JsonMessage(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.JsonMessage);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_JsonMessage(IntPtr l)
    {
        try
        {
            // Whatever string Lua supplies is stored as-is; nothing here checks that it holds
            // JSON.
            Saga.Message self = (Saga.Message)checkSelf(l);
            string v;
            checkType(l, 2, out v);
            self.JsonMessage = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_StateCode(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.StateCode);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_StateCode(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            int v;
            checkType(l, 2, out v);
            self.StateCode = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_IsStateOK(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.IsStateOK);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// Lets Lua overwrite IsStateOK directly, independent of the StateCode value set through
    /// set_StateCode.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_IsStateOK(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            bool v;
            checkType(l, 2, out v);
            self.IsStateOK = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_TimeOutSecond(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.TimeOutSecond);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_TimeOutSecond(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            int v;
            checkType(l, 2, out v);
            self.TimeOutSecond = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_TimeOutStartTime(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.TimeOutStartTime);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_TimeOutStartTime(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            // DateTime is a struct, so this setter reads its argument through checkValueType,
            // while the int, bool, string and dictionary setters use checkType.
            System.DateTime v;
            checkValueType(l, 2, out v);
            self.TimeOutStartTime = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// SequenceID has only this getter; reg passes null for its setter, so Lua can read it but gets
    /// no assignment wrapper.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_SequenceID(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.SequenceID);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_SendState(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.SendState);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_SendState(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            int v;
            checkType(l, 2, out v);
            self.SendState = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_PacketSize(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.PacketSize);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int set_PacketSize(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            int v;
            checkType(l, 2, out v);
            self.PacketSize = v;
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// JsonEncoded is another read-only member from Lua's side, with no set_ wrapper and a null
    /// setter in reg.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_JsonEncoded(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.JsonEncoded);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// Packet is exposed read-only, alongside the separately exposed PacketData, PacketSize and
    /// PacketType.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int get_Packet(IntPtr l)
    {
        try
        {
            Saga.Message self = (Saga.Message)checkSelf(l);
            pushValue(l, self.Packet);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// Must run once per Lua state before scripts touch Saga.Message. The calls form an order:
    /// getTypeTable sets up the table named "Saga.Message", the addMember calls add entries to it,
    /// and createTypeMetatable comes last with the CLR type.
    /// </summary>
    static public void reg(IntPtr l)
    {
        getTypeTable(l, "Saga.Message");
        // Factory_s is registered as a bare function with no explicit name, unlike the properties,
        // which are added by name with a getter and setter pair.
        addMember(l, Factory_s);
        // A null in the setter position makes the member read-only from Lua; PacketData,
        // SequenceID, JsonEncoded and Packet are registered this way, and every other property
        // gets both a getter and a setter.
        addMember(l, "PacketData", get_PacketData, null, true);
        addMember(l, "PacketType", get_PacketType, set_PacketType, true);
        addMember(l, "MessageData", get_MessageData, set_MessageData, true);
        addMember(l, "JsonMessage", get_JsonMessage, set_JsonMessage, true);
        addMember(l, "StateCode", get_StateCode, set_StateCode, true);
        addMember(l, "IsStateOK", get_IsStateOK, set_IsStateOK, true);
        addMember(l, "TimeOutSecond", get_TimeOutSecond, set_TimeOutSecond, true);
        addMember(l, "TimeOutStartTime", get_TimeOutStartTime, set_TimeOutStartTime, true);
        addMember(l, "SequenceID", get_SequenceID, null, true);
        addMember(l, "SendState", get_SendState, set_SendState, true);
        addMember(l, "PacketSize", get_PacketSize, set_PacketSize, true);
        addMember(l, "JsonEncoded", get_JsonEncoded, null, true);
        addMember(l, "Packet", get_Packet, null, true);
        // The null argument gives no parent type, and typeof(Saga.Message) ties the metatable to
        // the wrapped class that checkSelf casts to in every wrapper above.
        createTypeMetatable(l, null, typeof(Saga.Message));
    }
}
