using System;
using System.Text;

namespace System.IO.Ports
{
	#region
	/// <summary>
	/// A class to access a com port through the win32 api
	/// </summary>
	public class ComPort
	{
		public const bool CONSOLE_DEBUG_OUTPUT = false;
		/// <summary>
		/// Port name; COM1, COM2, etc.
		/// </summary>
		protected string m_PortName;
		/// <summary>
		/// Baud Rate; CBR_110, CBR_300, CBR_600, etc.
		/// </summary>
		protected int m_BaudRate;
		/// <summary>
		/// Data bits; 7 or 8
		/// </summary>
		protected int m_DataBits;
		/// <summary>
		/// Stop bits; 1 or 2
		/// </summary>
		protected StopBits m_StopBits;
		/// <summary>
		/// Handshake; NOHANDSHAKE, FULLHANDSHAKE, ONLY_XONXOFF, ONLY_RTSCTS
		/// </summary>
		protected Handshake m_Handshake;
		/// <summary>
		/// New Line characters
		/// </summary>
		protected string m_NewLine;
        protected Parity m_Parity;
        protected bool m_RtsEnable;
        protected bool m_DtrEnable;
		protected System.Text.Encoding m_Encoding;
		protected int m_ReadBufferSize;
		protected int m_WriteBufferSize;
		protected int m_ReceivedBytesThreshold;
		protected int m_ReadTimeout;
		protected int m_WriteTimeout;

		private bool m_IsOpen;
		private Win32DCB m_Dcb;
		private	Win32Com m_Port;
		private Win32Status m_Stats;
		private Win32Props m_Props;
		private Win32Tmout m_Tmout;

		/// <summary>
		/// Port name; COM1, COM2, etc.
		/// </summary>
		public string PortName { get { return m_PortName; } set { m_PortName=value; } }

		/// <summary>
		/// Baud Rate; CBR_110, CBR_300, CBR_600, etc.
		/// </summary>
		public int BaudRate { get { return m_BaudRate; } set { m_BaudRate=value; UpdateDcb(); } }

		/// <summary>
		/// Data bits; 7 or 8
		/// </summary>
		public int DataBits { get { return m_DataBits; } set { m_DataBits=value; UpdateDcb(); } } 

		/// <summary>
		/// Stop bits; 1 or 2
		/// </summary>
		public StopBits StopBits { get { return m_StopBits; } set { m_StopBits=value; UpdateDcb(); } }

		/// <summary>
		/// Handshake; NOHANDSHAKE, FULLHANDSHAKE, ONLY_XONXOFF, ONLY_RTSCTS
		/// </summary>
		public Handshake Handshake { get { return m_Handshake; } set { m_Handshake=value; UpdateDcb(); } }
		
		/// <summary>
		/// New Line characters
		/// </summary>
		public string NewLine { get { return m_NewLine; } set { m_NewLine=value; } }
		public Parity Parity { get { return m_Parity; } set { m_Parity=value; UpdateDcb(); } }
		public bool RtsEnable { get { return m_RtsEnable; } set { m_RtsEnable=value; UpdateDcb(); } }
		public bool DtrEnable { get { return m_DtrEnable; } set { m_DtrEnable=value; UpdateDcb(); } }
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public System.Text.Encoding Encoding { get { return m_Encoding; } set { m_Encoding=value; } }
		public int ReadBufferSize { get { return m_ReadBufferSize; } set { m_ReadBufferSize=value; } }
		public int WriteBufferSize { get { return m_WriteBufferSize; } set { m_WriteBufferSize=value; } }
		public int ReceivedBytesThreshold { get { return m_ReceivedBytesThreshold; } set { m_ReceivedBytesThreshold = value; } }
		public int ReadTimeout { get { return m_ReadTimeout; } set { m_ReadTimeout=value; } }
		public int WriteTimeout { get { return m_WriteTimeout; } set { m_WriteTimeout=value; } }

		/// <summary>
		/// Returns the number of bytes in the receive buffer
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public int BytesToRead
		{
			get
			{
				if (!m_IsOpen)
					throw new InvalidOperationException();

				if (!m_Stats.Clear(m_Port.Handle))
					throw new IOException();

				return m_Stats.Ready;
			}
		}
		[System.ComponentModel.Browsable(false)]
		public bool IsOpen { get { return m_IsOpen; } }
	
		/// <summary>
		/// Default constructor
		/// </summary>
		public ComPort()
		{
			m_PortName = "COM1";
			m_DataBits = 8;
			m_StopBits = StopBits.One;
			m_Parity = Parity.None;
			m_Handshake = Handshake.None;
			m_BaudRate = 9600;
			m_DtrEnable = false;
			m_RtsEnable = false;
			m_ReceivedBytesThreshold = 1;
			// -1 on either timeout means no limit; Open maps it to the Win32 values.
			m_ReadTimeout = -1;
			m_WriteTimeout = -1;
			m_ReadBufferSize = 4096;
			m_WriteBufferSize = 2048;
			m_NewLine = "\n";
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~ComPort()
		{
			// Close may run here on an instance that never opened, so it must not touch the handle
			// unless m_IsOpen is set.
			this.Close();
		}

		private void Debug( string text )
		{
		}

		/// <summary>
		/// Updates the port settings
		/// </summary>
		private bool UpdateDcb()
		{
			// Before Open the setters only store values; Open applies them later.
			if(! m_IsOpen)
                return false;
			m_Dcb.Build( this );
			return m_Dcb.Set( m_Port.Handle );
		}

		/// <summary>
		/// Opens the port
		/// </summary>
		public void Open()
		{
			if( m_IsOpen )
				throw new InvalidOperationException();

			this.m_Port = new Win32Com();
			// The device-namespace prefix lets names above COM9, such as COM10, open as well as
			// COM1 to COM9.
			if( !this.m_Port.Open("\\\\.\\"+this.PortName, false ) )
				throw new IOException("Error opening port");

			// Set before the setup calls below, because UpdateDcb does nothing while closed and
			// Close only releases the handle when this flag is true.
			this.m_IsOpen = true;
			this.m_Stats = new Win32Status();
			this.m_Tmout = new Win32Tmout();
			this.m_Props = new Win32Props();
			this.m_Dcb = new Win32DCB();

			// Both sizes at zero skip the size request entirely.
			if( this.m_ReadBufferSize != 0 || this.m_WriteBufferSize != 0 )
			{
				if( !this.m_Props.Set( this.m_Port.Handle, (uint)this.m_ReadBufferSize, 
					(uint)this.m_WriteBufferSize ) )
				{
					this.Close();
					throw new IOException("Error setting buffer size");
				}
			}
			if( !this.m_Props.Get( this.m_Port.Handle ) )
			{
				this.Close();
				throw new IOException("Error retrieving port properties");
			}
			// Pushes every setting stored before Open in one step, since the setters only apply
			// them while the port is open.
			if( !this.UpdateDcb() )
			{
				this.Close();
				throw new IOException("Error retrieving port settings");
			}
			if( this.m_ReadTimeout == 0 )
			{
				// With the interval at uint.MaxValue and both of these zero, a read returns at
				// once with whatever is already buffered, possibly nothing.
				this.m_Tmout.ReadConstant = 0;
				this.m_Tmout.ReadMultiplier = 0;
			}
			else if( this.m_ReadTimeout == -1 )
			{
				// uint.MaxValue minus one milliseconds is about 49.7 days, so a ReadTimeout of -1
				// waits for the first byte with no practical limit.
				this.m_Tmout.ReadConstant =	 4294967294U;
				this.m_Tmout.ReadMultiplier = 4294967295U;
			}
			else
			{
				// With the interval and multiplier at uint.MaxValue, a read returns as soon as
				// bytes arrive or after this many milliseconds; 500 waits up to half a second.
				this.m_Tmout.ReadConstant = (uint)this.m_ReadTimeout;
				this.m_Tmout.ReadMultiplier = 4294967295U;
			}
			m_Tmout.ReadInterval = 4294967295U;
			// The default of -1 becomes a zero write constant; any other value passes through as
			// milliseconds.
			m_Tmout.WriteConstant = (m_WriteTimeout==-1) ? 0 : (uint)this.m_WriteTimeout;
			if( !this.m_Tmout.Set( this.m_Port.Handle ) )
			{
				this.Close();
				throw new IOException("Error setting port timeouts");
			}
		}

		/// <summary>
		/// Closes the port
		/// </summary>
		public void Close()
		{
			if( this.m_IsOpen )
			{
				this.m_Port.Cancel();
				this.m_Port.Close();
				this.m_IsOpen = false;
			}

			// Nulling the fields leaves a second Close call with nothing to do.
			this.m_Dcb = null;
			this.m_Port = null;
			this.m_Stats = null;
			this.m_Props = null;
			this.m_Tmout = null;
		}

		/// <summary>
		/// Reads data that is already in the receive buffer.  Returns empty if
		/// the buffer is empty.
		/// </summary>
		/// <returns></returns>
		public string ReadExisting()
		{
			if( !m_IsOpen )
				throw new InvalidOperationException();

			// Get the # of bytes in the buffer
			int count = this.BytesToRead;
			if( count == 0 )
				return "";
			// Read the bytes
			byte[] b = new byte[count];
			uint br;
			if( !this.m_Port.Read( b, (uint)count, out br, IntPtr.Zero ) )
				throw new IOException( "Error reading port data" );

			// ASCII decoding turns every byte above 0x7F into '?'.
			return System.Text.Encoding.ASCII.GetString(b);
		}

		/// <summary>
		/// Reads the requested number of bytes, until timeout
		/// </summary>
		/// <param name="b"></param>
		/// <param name="bytesToRead"></param>
		/// <returns></returns>
		public int Read( byte[] b, int bytesToRead )
		{
			if( !m_IsOpen )
				throw new InvalidOperationException();

			// Read the bytes
			uint br;
			if( !this.m_Port.Read( b, (uint)bytesToRead, out br, IntPtr.Zero ) )
				throw new IOException("Error reading port");

			// Can be fewer than bytesToRead when the timeout expires; zero means nothing arrived.
			return (int)br;
		}

		/// <summary>
		/// Read a single byte
		/// </summary>
		/// <returns></returns>
		public byte ReadByte()
		{
			byte[] b = new byte[1];
			// A zero-byte read means the timeout expired, so it surfaces as a TimeoutException.
			if( this.Read( b, 1 ) != 1 )
				throw new TimeoutException("Timeout reading from port");
			return b[0];
		}

		/// <summary>
		/// Reads a single character
		/// </summary>
		/// <returns></returns>
		public char ReadChar()
		{
			return (char)this.ReadByte();
		}

		/// <summary>
		/// Reads a string terminated with the specified string
		/// </summary>
		/// <param name="sep"></param>
		/// <returns></returns>
		public string ReadTo( string sep )
		{
			if( !m_IsOpen )
				throw new InvalidOperationException();

			// Only separators of one or two characters are matched; an empty separator throws at
			// sep[0].
			string text = "";
			char c;
			while( true )
			{
				// Slow as mollasses, but works
				c = this.ReadChar();
				
				// If it's the first character in 'sep' . . 
				if( c==sep[0] )
				{
					if( sep.Length == 1 )
						break;

					// Read in the next character
					char cx = c;
					c = this.ReadChar();

					// If it's the 2nd character in 'sep' . . 
					if( c==sep[1] )
						break;

					// If it's not, we don't support more than 2 chars in sep
					text += cx.ToString();
				}
				text += c.ToString();
			}

			Debug( text );
			return text;
		}

		/// <summary>
		/// Reads a \n terminated string
		/// </summary>
		/// <returns></returns>
		public string ReadLine()
		{
			return this.ReadTo( this.m_NewLine );
		}
	
		/// <summary>
		/// Writes a single byte to the port
		/// </summary>
		/// <param name="chr"></param>
		/// <returns></returns>
		public int WriteByte( byte chr )
		{
			byte[] b = new byte[1] { chr };
			return this.Write( b );
		}

		/// <summary>
		/// Writes a basic character to the port
		/// </summary>
		/// <param name="chr"></param>
		/// <returns></returns>
		public int WriteChar( char chr )
		{
			// The cast keeps only the low byte: 'é' (0xE9) sends 0xE9, but '€' (0x20AC) sends
			// 0xAC.
			return this.WriteByte( (byte)chr );
		}

		/// <summary>
		/// Writes a line of data to the port
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public int WriteLine( string s )
		{
			int rc = this.Write( s + this.m_NewLine );
			Debug( s );
			return rc;
		}

		/// <summary>
		/// Writes a string of data to the port
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public int Write( string s )
		{
			// ASCII encoding replaces every non-ASCII character with '?' (0x3F) before sending.
			byte[] b = System.Text.Encoding.ASCII.GetBytes( s );
			return this.Write( b );
		}

		/// <summary>
		/// Writes an array of bytes to the port
		/// Offset is the origin of the copy, count is the total count to copy
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		public int Write( byte[] buffer, int offset = 0, int count = -1)
		{
			if( !m_IsOpen )
				throw new InvalidOperationException();
			if (count == -1) 
			{
                // For a 10-byte buffer at offset 3, count becomes 7.
                count = buffer.Length - offset;
			}
			byte[] a;
			// With offset zero the buffer is passed as is, and only the first count bytes are
			// written.
			if( offset == 0 )
				a = buffer;
			else
			{
				a = new byte[count];
				Array.Copy( buffer, offset, a, 0, count );
			}
			uint bw;
			if( !this.m_Port.Write( a, (uint)count, out bw ) )
				throw new IOException();
			return (int)bw;
		}

		/// <summary>
		/// Discards the bytes in the input serial buffer
		/// </summary>
		public void DiscardInBuffer()
		{
			if( !m_IsOpen )
				throw new InvalidOperationException();
			if( !this.m_Port.Purge( 0x0008 | 0x0002 ) )
				throw new IOException();
			Debug( "DiscardInBuffer" );
		}

		/// <summary>
		/// Discards the output serial buffer
		/// </summary>
		public void DiscardOutBuffer()
		{
			if( !m_IsOpen )
				throw new InvalidOperationException();
			if( !this.m_Port.Purge( 0x0004 | 0x0001 ) )
				throw new IOException();
		}
	}
	#endregion
}
