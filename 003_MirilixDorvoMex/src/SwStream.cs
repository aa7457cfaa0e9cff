using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Mirilix.DorvoMex
{
	/// <summary>
	/// A .NET stream over a COM IStream (the third-party storage SolidWorks keeps in a document).
	/// </summary>
	internal class SwStream : Stream
	{
		private UCOMIStream m_oStream;

		public SwStream(UCOMIStream pStream)
		{
			if (pStream == null)
			{
				throw new ArgumentNullException("pStream");
			}
			m_oStream = pStream;
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return true; } }
		public override bool CanWrite { get { return true; } }

		public override long Length
		{
			get
			{
				STATSTG oStat;
				m_oStream.Stat(out oStat, 1);	// STATFLAG_NONAME
				return oStat.cbSize;
			}
		}

		public override long Position
		{
			get { return Seek(0, SeekOrigin.Current); }
			set { Seek(value, SeekOrigin.Begin); }
		}

		public override int Read(byte[] pBuffer, int pOffset, int pCount)
		{
			byte[] aData = new byte[pCount];
			IntPtr pRead = Marshal.AllocHGlobal(4);
			try
			{
				Marshal.WriteInt32(pRead, 0);
				m_oStream.Read(aData, pCount, pRead);
				int iRead = Marshal.ReadInt32(pRead);
				Array.Copy(aData, 0, pBuffer, pOffset, iRead);
				return iRead;
			}
			finally
			{
				Marshal.FreeHGlobal(pRead);
			}
		}

		public override void Write(byte[] pBuffer, int pOffset, int pCount)
		{
			byte[] aData = new byte[pCount];
			Array.Copy(pBuffer, pOffset, aData, 0, pCount);
			m_oStream.Write(aData, pCount, IntPtr.Zero);
		}

		public override long Seek(long pOffset, SeekOrigin pOrigin)
		{
			IntPtr pPos = Marshal.AllocHGlobal(8);
			try
			{
				m_oStream.Seek(pOffset, (int)pOrigin, pPos);
				return Marshal.ReadInt64(pPos);
			}
			finally
			{
				Marshal.FreeHGlobal(pPos);
			}
		}

		public override void SetLength(long pLength)
		{
			m_oStream.SetSize(pLength);
		}

		public override void Flush()
		{
			m_oStream.Commit(0);
		}
	}
}
