/*
 * Decodes a byte buffer into the given AssetDB, decompressing it when needed, then picking a
 * decoder by a leading marker and version number.
 */
using System;
using pure.refactor.serialize;

namespace pure.assetdb{
	public struct AssetDBDecoder
	{
	    AssetDB _db;
	    /// <summary>
	    /// Passed unchanged to whichever decoder is chosen; null when the one-argument constructor
	    /// is used.
	    /// </summary>
	    AssetType[] _types;
	    public AssetDBDecoder(AssetDB mgt) : this(mgt, null)
	    {
	    }
	    public AssetDBDecoder(AssetDB mgt, AssetType[] types)
	    {
	    	_db = mgt;
	    	_types = types;
	    }
		
	    /// <param name="buffer">Decoding data</param>
        public void Decode(byte[] buffer)
        {
            Decode(buffer, false);
        }
	    /// <param name="buffer">Decoding data</param>
	    /// <param name="deflated">false for decompress</param>
	    public void Decode(byte[] buffer, bool deflated)
	    {
	    	var reader = new ByteReader(buffer, 0, buffer.Length);
	        // A false flag means the buffer is still compressed, so the reader decompresses it
	        // before any field is read.
	        if (!deflated) {
                reader.Decompress();
	        }
            Decode(reader);
	    }


        public void Decode(IByteReader stream)
        {
            // A matching marker must be followed by version 3, or an exception is thrown.
            if (stream.ReadUint() == 2874143930u) {
                var version = stream.ReadInt();
                if (version != 3) {
                    throw new System.Exception(String.Format("Encode Version :{0} is not supported", version));
                }
                new AssetDBDecoderV3(_db, _types).Decode(stream);
            } else {
                // Any other leading value is handed to the expired-format decoder.
                new AssetDBDecoderExpired(_db, _types).Decode(stream);
            }
            
        }
	}
}
