namespace MsgPack.Compiler
{
	/// <summary>
	///		Distinquish the variable type.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		///		Local variable.
		/// </summary>
		Local,

		/// <summary>
		///		Argument variable.
		/// </summary>
		Arg
	}
}
