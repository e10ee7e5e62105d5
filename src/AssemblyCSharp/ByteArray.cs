/*
 * Reads and writes typed values at one shared cursor over a growable byte buffer: get methods
 * consume bytes at the cursor, write methods copy bytes there through writeBytes, which grows the
 * array and raises length, and getArray copies out the first length bytes.
 */
using System;
using System.Text;

namespace AssemblyCSharp
{
	// Binary buffer with a read/write cursor for the socket protocol. Ints are little-endian
	// unless named BigEndian; a string is its UTF-8 byte count (int) then the bytes.
	public class ByteArray
	{
		private byte[] _data;
		private int _length;
		private int _position;

		public ByteArray (byte[] data)
		{
			// A null argument starts an empty 64-byte buffer for writing; a given array counts as
			// all data, with length its size, ready to read from 0.
			_data = data != null ? data : new byte[64];
			_length = data != null ? data.Length : 0;
		}

		public int length{
			get{
				return _length;
			}
		}

		public int position{
			get{
				return _position;
			}
		}

		public int toEnd{
			get{
				return _length - _position;
			}
		}

		public void setPosition(int pos){
			_position = pos;
		}

		public byte[] getArray(){
			byte[] res = new byte[_length];
			Array.Copy(_data, res, _length);
			return res;
		}

		public byte[] getBytes(int n){
			byte[] res = new byte[n];
			Array.Copy(_data, _position, res, 0, n);
			_position += n;
			return res;
		}

		public byte getByte(){
			return _data[_position++];
		}

		public int getInt(){
			byte[] b = getBytes(4);
			// Low byte first: bytes 01 02 00 00 give 0x0201 = 513.
			return b[0] | b[1] << 8 | b[2] << 16 | b[3] << 24;
		}

		public int getBigEndianInt(){
			byte[] b = getBytes(4);
			return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
		}

		public string getString(){
			int n = getInt();
			return Encoding.UTF8.GetString(getBytes(n));
		}

		public void writeByte(byte b){
			writeBytes(new byte[]{b});
		}

		public void writeBytes(byte[] bytes){
			if(_position + bytes.Length > _data.Length)
				Array.Resize(ref _data, Math.Max(_data.Length * 2, _position + bytes.Length));
			Array.Copy(bytes, 0, _data, _position, bytes.Length);
			_position += bytes.Length;
			// Writing before the end overwrites in place without changing length.
			if(_position > _length) _length = _position;
		}

		public void writeInt(int v){
			writeBytes(new byte[]{(byte)v, (byte)(v >> 8), (byte)(v >> 16), (byte)(v >> 24)});
		}

		public void writeBigEndianInt(int v){
			writeBytes(new byte[]{(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v});
		}

		public void writeInt64(long v){
			byte[] b = new byte[8];
			for(int i = 0; i < 8; i++) b[i] = (byte)(v >> (8 * i));
			writeBytes(b);
		}

		public void writeString(string s){
			byte[] b = Encoding.UTF8.GetBytes(s);
			writeInt(b.Length);
			writeBytes(b);
		}
	}
}
