/*
 * ICompatibilityKLI reads Lua values by path and runs scripts, and extends IDisposable;
 * IRegisterOnUpdate accepts an Action to register.
 */
using System;
using LuaInterface;

namespace SLua
{
    interface ICompatibilityKLI : IDisposable
    {
        /// <summary>
        /// Reads and writes a value by fullPath, the same kind of path the typed Get methods take.
        /// </summary>
        object this[string fullPath] { get; set; }

        object DoFile(string fileName);

        object DoString(string chunk);

        LuaFunction GetFunction(string fullPath);

        double GetNumber(string fullPath);

        string GetString(string fullPath);

        LuaTable GetTable(string fullPath);
    }

    public interface IRegisterOnUpdate
    {
        void RegisterOnUpdate(Action _registAction);
    }
}
