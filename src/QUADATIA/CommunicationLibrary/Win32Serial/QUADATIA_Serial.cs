using System;
using System.Runtime.InteropServices;

using Microsoft.Win32.SafeHandles;
namespace QUADATIA.CommunicationLibrary.Win32Serial
{
    //CommErrorFlags

    [Flags] //Serial port communications error determination.
    public enum CommErrorFlags : uint
    {
        /// <summary>
        /// Each value is a single bit, so several errors can be reported at once, e.g. FRAME |
        /// BREAK is 0x0018.
        /// </summary>
        RXOVER = 0x0001,  // Receive buffer overflow
        OVERRUN = 0x0002,  // Receive buffer overrun.
        RXPARITY = 0x0004,  // Receive parity error.
        FRAME = 0x0008,  // Receive framing error.
        BREAK = 0x0010,  // Break detected.
        TXFULL = 0x0100,  // Transmit buffer full.
        PTO = 0x0200,  // Time-out.
        IOE = 0x0400,  // I/O error
        DNS = 0x0800,  // Device not selected.
        OOP = 0x1000,  // Out-of-paper error.
        MODE = 0x8000  // Requested mode unsupported
    }

    [Flags] //Port communications event types.
    public enum CommEventFlags : uint
    {
        /// <summary>
        /// Zero flag: x &amp; NONE is always 0, so it can only mean that no event bit is set.
        /// </summary>
        NONE = 0x0000,
        RXCHAR = 0x0001,    // Any character received.
        RXFLAG = 0x0002,    // Received certain character.
        TXEMPTY = 0x0004,    // Transmitt buffer is empty.
        CTS = 0x0008,    // CTS changed state.
        DSR = 0x0010,    // DSR change state.
        RLSD = 0x0020,    // RLSD changed state.
        BREAK = 0x0040,    // Break detected.
        ERR = 0x0080,	 // Line status error occurred. Error
        //can be is CE_FRAME, CE_OVERRUN or CE_RXPARITY.
        RING = 0x0100,    // Ring signal detected.
        PERR = 0x0200,    // Printer error occured.
        RX80FULL = 0x0400,    // Receive buffer is 80 percent full.
        EVENT1 = 0x0800,    // Provider specific event 1.
        EVENT2 = 0x1000,    // Provider specific event 2.
        POWER = 0x2000,    // Notify the clients when the driver is powered DX or D0 from a lower device power state.
        /// <summary>
        /// Every bit from RXCHAR through POWER: 0x2000 * 2 - 1 = 0x3FFF.
        /// </summary>
        ALL = 0x3FFF     // Used by the winsock2 library. (Not Supported)
    }

    [Flags] //modem status flags.
    public enum CommModemStatusFlags : uint
    {
        // CTS   - Clear To Send
        // DSR   - Data Set Ready
        // RING  - Ring Indicator
        // RLSD  - Receive Line Signal Detect. RLSD is also known as the 
        //         Carrier Detect or CD for many folks
        MS_CTS_ON = 0x0010,
        /// <summary>
        /// These bits start at 0x0010 and there is no zero member, so a status with every line off
        /// has no name.
        /// </summary>
        MS_DSR_ON = 0x0020,
        MS_RING_ON = 0x0040,
        MS_RLSD_ON = 0x0080,
    }
}
