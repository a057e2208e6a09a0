using System;
using MsgPack;

namespace Saga
{
	/// <summary>
	/// Message pack用のラッパークラス
	/// </summary>
	public class MsgPacker
	{
		/// <summary>
		/// パック化する
		/// 通常、再利用することが通常なので、毎回newする必要はない
		/// </summary>
		public byte[] Pack<T>(System.Object _data)
		{
			// A new BoxingPacker is built on every call, so this class has no shared state; the
			// type argument T is never used.
			var packer = new MsgPack.BoxingPacker();
			return packer.Pack(_data);
		}

		/// <summary>
		/// パック化する
		/// 通常、再利用することが通常なので、毎回newする必要はない
		/// </summary>
		public byte[] Pack(System.Object _data)
		{
			return this.Pack<System.Object>(_data);
		}

		/// <summary>
		/// アンパック
		/// 同じくインスタンスの再利用を基本とし、毎回newする必要はない
		/// </summary>
		public T Unpack<T>(byte[] _data)
		{
			var packer = new MsgPack.BoxingPacker();
			var obj = packer.Unpack(_data) ;
			// Direct cast: the requested type must match the boxed type MsgPack produced, or an
			// InvalidCastException is thrown.
			return (T)obj;
		}
	}
}
