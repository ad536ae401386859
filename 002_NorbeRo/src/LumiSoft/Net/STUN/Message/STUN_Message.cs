using System;
using System.Net;
using System.Text;

namespace LumiSoft.Net.STUN.Message
{
	/// <summary>
	/// STUN message. Defined in RFC 3489 11.1: a 20-byte header (type, length of the attributes,
	/// 128-bit transaction ID), then attributes, each a 2-byte type, a 2-byte length and the value.
	/// All numbers are in network byte order.
	/// </summary>
	public class STUN_Message
	{
		#region Members

		// attribute types (RFC 3489 11.2)
		private const int MAPPED_ADDRESS  = 0x0001;
		private const int CHANGE_REQUEST  = 0x0003;
		private const int CHANGED_ADDRESS = 0x0005;
		private const int ERROR_CODE      = 0x0009;

		private STUN_MessageType     m_Type            = STUN_MessageType.BindingRequest;
		private byte[]               m_pTransactionID  = Guid.NewGuid().ToByteArray();
		private IPEndPoint           m_pMappedAddress  = null;
		private IPEndPoint           m_pChangedAddress = null;
		private STUN_t_ChangeRequest m_pChangeRequest  = null;
		private STUN_t_ErrorCode     m_pErrorCode      = null;

		#endregion


		#region method ToByteData

		/// <summary>
		/// The message as sent: the header, then CHANGE-REQUEST when it is set.
		/// </summary>
		public byte[] ToByteData()
		{
			int attributesLength = (m_pChangeRequest != null) ? 8 : 0;
			byte[] data = new byte[20 + attributesLength];
			data[0] = (byte)((int)m_Type >> 8);
			data[1] = (byte)m_Type;
			data[2] = (byte)(attributesLength >> 8);
			data[3] = (byte)attributesLength;
			Array.Copy(m_pTransactionID, 0, data, 4, 16);
			if (m_pChangeRequest != null)
			{
				// RFC 3489 11.2.4: 4 bytes, flag 0x04 "change IP", flag 0x02 "change port"
				data[21] = CHANGE_REQUEST;
				data[23] = 4;
				data[27] = (byte)((m_pChangeRequest.ChangeIP ? 0x04 : 0) | (m_pChangeRequest.ChangePort ? 0x02 : 0));
			}
			return data;
		}

		#endregion

		#region method Parse

		/// <summary>
		/// Reads a received message of count bytes. Attributes other than MAPPED-ADDRESS,
		/// CHANGED-ADDRESS and ERROR-CODE are skipped.
		/// </summary>
		/// <returns>false when the bytes are not a STUN message.</returns>
		public bool Parse(byte[] data, int count)
		{
			if (count < 20 || 20 + ReadUInt16(data, 2) > count)
				return false;
			m_Type = (STUN_MessageType)ReadUInt16(data, 0);
			m_pTransactionID = new byte[16];
			Array.Copy(data, 4, m_pTransactionID, 0, 16);

			int end = 20 + ReadUInt16(data, 2);
			int pos = 20;
			while (pos + 4 <= end)
			{
				int type = ReadUInt16(data, pos);
				int length = ReadUInt16(data, pos + 2);
				pos += 4;
				if (pos + length > end)
					return false;

				if (type == MAPPED_ADDRESS)
					m_pMappedAddress = ReadAddress(data, pos);
				else if (type == CHANGED_ADDRESS)
					m_pChangedAddress = ReadAddress(data, pos);
				else if (type == ERROR_CODE)
				{
					// RFC 3489 11.2.9: class (hundreds) in the low 3 bits of byte 2, number in byte 3,
					// then the reason phrase
					int code = (data[pos + 2] & 0x07) * 100 + data[pos + 3];
					m_pErrorCode = new STUN_t_ErrorCode(code, Encoding.UTF8.GetString(data, pos + 4, length - 4).TrimEnd(' ', '\0'));
				}
				// values are padded to a multiple of 4 bytes
				pos += (length + 3) & ~3;
			}
			return true;
		}

		#endregion

		private static int ReadUInt16(byte[] data, int offset)
		{
			return (data[offset] << 8) | data[offset + 1];
		}

		/// <summary>
		/// RFC 3489 11.2.1: a zero byte, the family (1 = IPv4), the port, the 4-byte address.
		/// </summary>
		private static IPEndPoint ReadAddress(byte[] data, int offset)
		{
			byte[] ip = new byte[4];
			Array.Copy(data, offset + 4, ip, 0, 4);
			return new IPEndPoint(new IPAddress(ip), ReadUInt16(data, offset + 2));
		}


		#region Properties

		/// <summary>
		/// Gets message type; a new message is a binding request.
		/// </summary>
		public STUN_MessageType Type
		{
			get{ return m_Type; }
		}

		/// <summary>
		/// Gets the 16-byte transaction ID; a new message gets a random one.
		/// </summary>
		public byte[] TransactionID
		{
			get{ return m_pTransactionID; }
		}

		/// <summary>
		/// Gets the MAPPED-ADDRESS: the source address and port the server saw. Null if absent.
		/// </summary>
		public IPEndPoint MappedAddress
		{
			get{ return m_pMappedAddress; }
		}

		/// <summary>
		/// Gets the CHANGED-ADDRESS: the server's other address and port. Null if absent.
		/// </summary>
		public IPEndPoint ChangedAddress
		{
			get{ return m_pChangedAddress; }
		}

		/// <summary>
		/// Gets or sets the CHANGE-REQUEST; null sends none.
		/// </summary>
		public STUN_t_ChangeRequest ChangeRequest
		{
			get{ return m_pChangeRequest; }

			set{ m_pChangeRequest = value; }
		}

		/// <summary>
		/// Gets the ERROR-CODE of an error response. Null if absent.
		/// </summary>
		public STUN_t_ErrorCode ErrorCode
		{
			get{ return m_pErrorCode; }
		}

		#endregion

	}
}
