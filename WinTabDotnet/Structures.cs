using System;
using System.Runtime.CompilerServices;

namespace WinTabDotnet {
    /// <summary>
    /// The driver writes packets into this layout through a raw pointer. Field order and sizes must
    /// match what it writes, because reordering or inserting a field shifts every later value.
    /// </summary>
    public struct ALLPACKET
    {
        public UInt32 pkContext;
        public UInt32 pkStatus;
        public Int32 pkTime;
        public WTPKT pkChanged;
        public UInt32 pkSerialNumber;
        public UInt32 pkCursor;
        public UInt32 pkButtons;
        public Int32 pkX, pkY, pkZ;
        public Int32 pkNormalPressure;
        public Int32 pkTangendPressure;
    };

    public struct AXIS
    {
        public Int32 axMin;
        public Int32 axMax;
        public UInt32 axUnits;
        /// <summary>
        /// The high 16 bits hold the integer part and the low 16 bits the fraction, so 0x00C80000
        /// is 200.0 and 0x00008000 is 0.5.
        /// </summary>
        public Int32 axResolution; // A fixed floating point
    }

    /// <summary>
    /// Options combine with OR, e.g. SYSTEM | MESSAGES = 5. DEFAULT has no bits set, so
    /// HasFlag(DEFAULT) is always true.
    /// </summary>
    [Flags]
    public enum ContextOption : uint {
        DEFAULT = 0,    //  Context is a "normal" context and respects screen mappings, overlap order, etc
        SYSTEM = 1,     // receives system cursor only. Also set MAPOUTPUT below
        PEN = 2,        // add to compatibility
        MESSAGES = 4,   // report events as messages
        CSRMESSAGES = 8,	// Cursor moves by device. On means to send system move messages for the cursor controlled by the device
        MGNINSIDE = 16384,   // Margin actions occur for input inside the context
        MARGIN = 32768,     // Report actions outside the context bounds, if they occur with distance less than wBtnDnMargin
        OFFMODE = 65536,    // Allow events when the cursor is not active
    }

    /// <summary>
    /// Bits can be set together, e.g. OBSCURED | ONTOP = 6.
    /// </summary>
    [Flags]
    public enum ContextStatus : int {
        DISABLED = 0x0001,
        OBSCURED = 0x0002,
        ONTOP = 0x0004,
    }
    [Flags]
    public enum ContextLock : int {
        INSIZE = 0x0001,
        INASPECT = 0x0002,
        SENSITIVITY = 0x0004,
        MARGIN = 0x0008,
        SYSOUT = 0x0010,
    }

    /// <summary>
    /// Categories from DEVICES upward are bases to which a device or cursor index is added, e.g.
    /// CURSORS + 3 = 203 for cursor 3.
    /// </summary>
    public enum InfoCategory : uint {
        NONE = 0,	        //Not a valid category
 	    INTERFACE = 1,	    // Interface characteristics and status 
 	    STATUS = 2,	        // State of the communications system 
 	    DEFCONTEXT = 3,	    // Default context attributes 
 	    DEFSYSCTX = 4,	    // System context attributes 
 	    DEVICES = 100,	    // Attributes of attached devices 100 + DVC 
 	    CURSORS = 200,	    // Attributes of device cursors 200 + CRSR 
 	    EXTENSIONS = 300,	// Attributes of extensions 300 + DVC 
 	    DDCTXS = 400,	    // Default digitizing context attributes 400 + DVC 
 	    DSCTXS = 500,	    // Default system context attributes 500 + DVC 
    }

    [Flags]
    public enum HardwareCapabilities : int {
        INTEGRATED = 0x0001,      // 1 if system is hardware integrated
        TOUCH = 0x0002,		    // 1 if digitizer generates touch events
        HARDPROX = 0x0004,	    // 1 if digitizer generates hardware prox. events
        PHYSID_CURSORS = 0x0008,	// 1 if digitizer has unique ID for 1..n CSRTYPEs
    }

    [Flags]
    public enum CursorCapabilities : int {
        MULTIMODE = 0x0001,       // 1 if cursor can change from puck to mouse (no pressure axis)
        AGGREGATE = 0x0002,       // 1 if Cursor sends x-y together. E.g. AppleTablet and GTCO
        INVERT = 0x0004,		    // 1 if cursor can indicate negative normal pressure (i.e. an "eraser" end".) E.g. Wacom
    }

    /// <summary>
    /// Packet fields, one bit each; pkChanged tells which of them changed since the last packet.
    /// </summary>
    [Flags]
    public enum WTPKT : uint {
        CONTEXT = 0x0001,
        STATUS = 0x0002,
        TIME = 0x0004,
        CHANGED = 0x0008,
        SERIAL_NUMBER = 0x0010,
        CURSOR = 0x0020,
        BUTTONS = 0x0040,
        X = 0x0080,
        Y = 0x0100,
        Z = 0x0200,
        NORMAL_PRESSURE = 0x0400,
        TANGENT_PRESSURE = 0x0800,
        ORIENTATION = 0x1000,
        ROTATION = 0x2000,
    }
}
