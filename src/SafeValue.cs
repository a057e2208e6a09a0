using System;

namespace Saga.SafeValue
{
	/// <summary>
	/// Raised once any SafeInt or SafeFloat finds its stored copies disagreeing, which means the
	/// memory was edited from outside. PacketMessage reports it to the server with every packet.
	/// </summary>
	public static class SafeValueFlag
	{
		public static bool corrupted { get; internal set; }

		static Random random = new Random();

		/// <summary>
		/// A fresh key for every write, so the stored bits of one value change each time it is set.
		/// </summary>
		internal static int NextKey()
		{
			lock (random) {
				return random.Next(int.MinValue, int.MaxValue);
			}
		}

		/// <summary>
		/// The second copy uses a key derived from the first, so editing either copy alone breaks the
		/// pair. Key 0 maps to 0, which keeps default(SafeInt) a valid zero.
		/// </summary>
		internal static int CheckKey(int _key)
		{
			return unchecked(_key * 0x5bd1e995);
		}
	}

	/// <summary>
	/// An int kept masked in memory with a second masked copy. Reading a value whose copies disagree
	/// sets SafeValueFlag.corrupted and returns the first copy.
	/// </summary>
	[Serializable]
	public struct SafeInt
	{
		int key;
		int masked;
		int check;

		public SafeInt(int _value)
		{
			key = SafeValueFlag.NextKey();
			masked = _value ^ key;
			check = _value ^ SafeValueFlag.CheckKey(key);
		}

		public int value
		{
			get {
				int result = masked ^ key;
				if (result != (check ^ SafeValueFlag.CheckKey(key))) {
					SafeValueFlag.corrupted = true;
				}
				return result;
			}
		}

		public static implicit operator int(SafeInt _value)
		{
			return _value.value;
		}

		public static implicit operator SafeInt(int _value)
		{
			return new SafeInt(_value);
		}

		public static SafeInt operator ++(SafeInt _value)
		{
			return new SafeInt(_value.value + 1);
		}

		public static SafeInt operator --(SafeInt _value)
		{
			return new SafeInt(_value.value - 1);
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	/// <summary>
	/// A float kept like SafeInt, on the bits of the float.
	/// </summary>
	[Serializable]
	public struct SafeFloat
	{
		int key;
		int masked;
		int check;

		public SafeFloat(float _value)
		{
			int bits = BitConverter.SingleToInt32Bits(_value);
			key = SafeValueFlag.NextKey();
			masked = bits ^ key;
			check = bits ^ SafeValueFlag.CheckKey(key);
		}

		public float value
		{
			get {
				int bits = masked ^ key;
				if (bits != (check ^ SafeValueFlag.CheckKey(key))) {
					SafeValueFlag.corrupted = true;
				}
				return BitConverter.Int32BitsToSingle(bits);
			}
		}

		public static implicit operator float(SafeFloat _value)
		{
			return _value.value;
		}

		public static implicit operator SafeFloat(float _value)
		{
			return new SafeFloat(_value);
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
