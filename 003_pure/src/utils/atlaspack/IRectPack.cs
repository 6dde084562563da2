/*
 * A disposable rectangle packer with size, padding and packing-order settings. It packs
 * TextureArea arrays or pointers and reports the packed extent, plain or power-sized.
 */
using System;

namespace pure.utils.atlaspack
{
	public interface IRectPack : IDisposable
	{
		int width { get; }
		int height { get; }
		RectPackMethod method { get; set; }

		/// <summary>
		/// 已排布的数量
		/// </summary>
		int count { get; }

		void Clear();
		void Reset( int w, int h );
		void Reset( int pad );
		void Reset( int w, int h, int pad );

		bool Pack( TextureArea[] image );
		bool Pack( TextureArea[] image, int size );
		/// <summary>
		/// This overload takes a raw pointer and a count, so the caller must keep that memory valid
		/// and pinned for the whole call.
		/// </summary>
		unsafe bool Pack( TextureArea* image, int size );

		/// <returns>true added，false merged</returns>
		bool Remove( IntRect rect, out IntRect merge );

		bool GetPackedSize( out int w, out int h );
		bool GetPowerPackSize( out int w, out int h );
	}

	public enum RectPackMethod
	{
		Pack,
		XFisrt,
		YFirst,
		InputOrder
	}
}
