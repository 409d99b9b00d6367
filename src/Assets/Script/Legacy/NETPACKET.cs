// One socket packet of SocketBase/NetSockets, the byte helpers that write and read its body, and the send queue.
// Wire format (the socket server speaks the same), all numbers little-endian:
//   header 12 bytes: int32 kind (NETKIND), int32 error code (0 = OK; 100/101 carry a string to show, 100 ends the session),
//                    int32 body length; then the body. The client keeps what it receives and takes each packet once its
//                    header and body are in, so a packet may come over several receives and several in one.
//   body values: int/float 4 bytes, long 8, byte/bool 1 (bool 0/1), Vector3 = 3 floats (x, y, z),
//                string = int32 byte count + UTF-8 bytes, byte[] = its bytes as they are (ArrayCopyLenthAdd puts an int32 count first).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NETPACKET
{
	public const int HeaderSize = 12;
	public NETKIND Kind = NETKIND.NONE;
	public int ErrorCode;
	public byte[] Message = new byte[0];
	int m_nReadIndex;

	public void SetData(byte[] _data)
	{
		int idx = 0, kind = 0, length = 0;
		OutPutVariable(_data, ref idx, ref kind);
		OutPutVariable(_data, ref idx, ref ErrorCode);
		OutPutVariable(_data, ref idx, ref length);
		Kind = (NETKIND)kind;
		Message = ArrayCopy(_data, idx, Mathf.Clamp(length, 0, _data.Length - idx));
		m_nReadIndex = 0;
	}

	public byte[] SendData()
	{
		byte[] msg = Message ?? new byte[0];
		byte[] data = new byte[HeaderSize + msg.Length];
		int idx = 0;
		InPutByte(data, ref idx, (int)Kind);
		InPutByte(data, ref idx, ErrorCode);
		InPutByte(data, ref idx, msg.Length);
		InPutByte(data, ref idx, msg);
		return data;
	}

	public string ErrorMsg { get { return string.Format("kind {0} error {1} body {2} bytes", Kind, ErrorCode, Message.Length); } }

	public string GetMessage()
	{
		int idx = 0;
		string str = string.Empty;
		OutPutVariable(Message, ref idx, ref str);
		return str;
	}

	// reading the body in order
	public void OutPutVariable(ref int _value) { OutPutVariable(Message, ref m_nReadIndex, ref _value); }
	public void OutPutVariable(ref byte _value) { OutPutVariable(Message, ref m_nReadIndex, ref _value); }
	public void OutPutVariable(ref bool _value) { OutPutVariable(Message, ref m_nReadIndex, ref _value); }
	public void OutPutVariable(ref byte[] _value) { OutPutVariable(Message, ref m_nReadIndex, ref _value); }

	public static byte[] ArrayCopy(byte[] _data, int _length) { return ArrayCopy(_data, 0, _length); }

	static byte[] ArrayCopy(byte[] _data, int _start, int _length)
	{
		byte[] result = new byte[_length];
		Array.Copy(_data, _start, result, 0, _length);
		return result;
	}

	public static byte[] ArrayCopyLenthAdd(byte[] _data, int _length)
	{
		byte[] result = new byte[_length + 4];
		int idx = 0;
		InPutByte(result, ref idx, _length);
		Array.Copy(_data, 0, result, idx, _length);
		return result;
	}

	public static void InPutByte(byte[] _data, ref int _index, int _value) { BinaryPrimitives.WriteInt32LittleEndian(_data.AsSpan(_index), _value); _index += 4; }
	public static void InPutByte(byte[] _data, ref int _index, long _value) { BinaryPrimitives.WriteInt64LittleEndian(_data.AsSpan(_index), _value); _index += 8; }
	public static void InPutByte(byte[] _data, ref int _index, float _value) { BinaryPrimitives.WriteSingleLittleEndian(_data.AsSpan(_index), _value); _index += 4; }
	public static void InPutByte(byte[] _data, ref int _index, byte _value) { _data[_index++] = _value; }
	public static void InPutByte(byte[] _data, ref int _index, bool _value) { _data[_index++] = (byte)(_value ? 1 : 0); }
	public static void InPutByte(byte[] _data, ref int _index, Vector3 _value)
	{
		InPutByte(_data, ref _index, _value.x);
		InPutByte(_data, ref _index, _value.y);
		InPutByte(_data, ref _index, _value.z);
	}
	public static void InPutByte(byte[] _data, ref int _index, string _value)
	{
		byte[] str = Encoding.UTF8.GetBytes(_value ?? string.Empty);
		InPutByte(_data, ref _index, str.Length);
		InPutByte(_data, ref _index, str);
	}
	public static void InPutByte(byte[] _data, ref int _index, byte[] _value)
	{
		Array.Copy(_value, 0, _data, _index, _value.Length);
		_index += _value.Length;
	}

	public static void OutPutVariable(byte[] _data, ref int _index, ref int _value) { _value = BinaryPrimitives.ReadInt32LittleEndian(_data.AsSpan(_index)); _index += 4; }
	public static void OutPutVariable(byte[] _data, ref int _index, ref long _value) { _value = BinaryPrimitives.ReadInt64LittleEndian(_data.AsSpan(_index)); _index += 8; }
	public static void OutPutVariable(byte[] _data, ref int _index, ref float _value) { _value = BinaryPrimitives.ReadSingleLittleEndian(_data.AsSpan(_index)); _index += 4; }
	public static void OutPutVariable(byte[] _data, ref int _index, ref byte _value) { _value = _data[_index++]; }
	public static void OutPutVariable(byte[] _data, ref int _index, ref bool _value) { _value = _data[_index++] != 0; }
	public static void OutPutVariable(byte[] _data, ref int _index, ref Vector3 _value)
	{
		OutPutVariable(_data, ref _index, ref _value.x);
		OutPutVariable(_data, ref _index, ref _value.y);
		OutPutVariable(_data, ref _index, ref _value.z);
	}
	public static void OutPutVariable(byte[] _data, ref int _index, ref string _value)
	{
		int length = 0;
		OutPutVariable(_data, ref _index, ref length);
		length = Mathf.Clamp(length, 0, _data.Length - _index);
		_value = Encoding.UTF8.GetString(_data, _index, length);
		_index += length;
	}
	// fills the given array from the body
	public static void OutPutVariable(byte[] _data, ref int _index, ref byte[] _value)
	{
		Array.Copy(_data, _index, _value, 0, _value.Length);
		_index += _value.Length;
	}
}

// Packets waiting to be sent (SocketBase sends at most one each 0.1 s); the receive thread and the frame loop share it.
public class ByteQue
{
	Queue<byte[]> m_Que = new Queue<byte[]>();

	public int Count { get { lock (m_Que) return m_Que.Count; } }
	public void Clear() { lock (m_Que) m_Que.Clear(); }
	public void Enqueue(byte[] _data) { lock (m_Que) m_Que.Enqueue(_data); }
	public byte[] Dequeue() { lock (m_Que) return m_Que.Dequeue(); }
}
