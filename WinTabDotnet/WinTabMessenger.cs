/*
 * Turns WinTab packet window messages into .NET events. A form passes each message to WndProc. For
 * a WT.PACKET message, WndProc reads the packet into a fresh PacketEventArgs and raises
 * NewPackets, then a button event, then one event for each changed field group in pkChanged. Every
 * event gets the same argument object, and any event with no subscribers is skipped.
 */
using System;
using System.Windows.Forms;

namespace WinTabDotnet {
    // Messenger delegates
    public delegate void NewPacketsHandler (PacketEventArgs e);

    /// <summary>
    /// Each of these handler types receives the PacketEventArgs built for one packet message in
    /// WndProc.
    /// </summary>
    public delegate void ButtonUpHandler (PacketEventArgs e);
    public delegate void ButtonDownHandler (PacketEventArgs e);
    public delegate void CursorMoveHandler (PacketEventArgs e);
    public delegate void NPressureChangeHandler (PacketEventArgs e);
    public delegate void TPressureChangeHandler (PacketEventArgs e);
    public delegate void CursorChangeHandler (PacketEventArgs e);
    public delegate void OrientationChangeHandler (PacketEventArgs e);
    public delegate void RotationChangeHandler (PacketEventArgs e);

    // A little messenger for Wintab events
    public class WinTabMessenger {
        // New messages
        private NewPacketsHandler m_NewPackets;
        /// <summary>
        /// Each field holds the combined handlers for its matching public event and is null when
        /// none are attached.
        /// </summary>
        private ButtonDownHandler m_ButtonDown;
        private ButtonUpHandler m_ButtonUp;
        private CursorMoveHandler m_CursorMove;
        private NPressureChangeHandler m_NPressureChange;
        private TPressureChangeHandler m_TPressureChange;
        private CursorChangeHandler m_CursorChange;
        private OrientationChangeHandler m_OrientationChange;
        private RotationChangeHandler m_RotationChange;

        // New events
        public event NewPacketsHandler NewPackets {
            // The explicit accessors store subscriptions in the private field, which WndProc tests
            // for null and invokes directly.
            add { m_NewPackets += value; }
            remove { m_NewPackets -= value; }
        }

        public event ButtonDownHandler ButtonDown {
            add { m_ButtonDown += value; }
            remove { m_ButtonDown -= value; }
        }
        public event ButtonUpHandler ButtonUp {
            add { m_ButtonUp += value; }
            remove { m_ButtonUp -= value; }
        }
        public event CursorMoveHandler CursorMove {
            add { m_CursorMove += value; }
            remove { m_CursorMove -= value; }
        }
        public event NPressureChangeHandler NPressureChange {
            add { m_NPressureChange += value; }
            remove { m_NPressureChange -= value; }
        }
        public event TPressureChangeHandler TPressureChange {
            add { m_TPressureChange += value; }
            remove { m_TPressureChange -= value; }
        }
        public event CursorChangeHandler CursorChange {
            add { m_CursorChange += value; }
            remove { m_CursorChange -= value; }
        }
        public event OrientationChangeHandler OrientationChange {
            add { m_OrientationChange += value; }
            remove { m_OrientationChange -= value; }
        }
        public event RotationChangeHandler RotationChange {
            add { m_RotationChange += value; }
            remove { m_RotationChange -= value; }
        }

        // This messenger extracts packets from messages
        public unsafe bool WndProc(ref Message m) {
            PacketEventArgs ePkts = new PacketEventArgs();
            switch (m.Msg) {
                // All events must be WT_PACKET
                case (Int32)WT.PACKET: {
                    // The message's LParam, narrowed to 16 bits, is passed first and WParam
                    // second, and the packet is written straight into ePkts.pkts through its
                    // address.
                    WinTab.WTPacket((UInt16)m.LParam, (UInt32)m.WParam, &ePkts.pkts);

                    // Call these while the packet first propagates
                    if (m_NewPackets != null) { m_NewPackets(ePkts); }

                    // pkButtons is read as a RelativeButton. Only UP and DOWN raise an event, and
                    // any other value raises neither.
                    switch ((RelativeButton)ePkts.pkts.pkButtons) {
                        case RelativeButton.UP: if (m_ButtonUp != null) { m_ButtonUp(ePkts); } break;
                        case RelativeButton.DOWN: if (m_ButtonDown != null) { m_ButtonDown(ePkts); } break;
                        
                    }

                    // Track changes and call if match
                    if ((ePkts.pkts.pkChanged & WTPKT.X) != 0 ||
                        (ePkts.pkts.pkChanged & WTPKT.Y) != 0 ||
                        (ePkts.pkts.pkChanged & WTPKT.Z) != 0) { if (m_CursorMove != null) { m_CursorMove(ePkts); } }
                    
                    // The three position bits share one test above, so a pkChanged of 0x0180 (X
                    // and Y) raises CursorMove only once. A value of 0x0580 also sets
                    // NORMAL_PRESSURE, so it raises CursorMove and then NPressureChange, because
                    // each check runs on its own in this fixed order.
                    if ((ePkts.pkts.pkChanged & WTPKT.NORMAL_PRESSURE) != 0) { if (m_NPressureChange != null) { m_NPressureChange(ePkts); } }
                    if ((ePkts.pkts.pkChanged & WTPKT.TANGENT_PRESSURE) != 0) { if (m_TPressureChange != null) { m_TPressureChange(ePkts); } }
                    if ((ePkts.pkts.pkChanged & WTPKT.CURSOR) != 0) { if (m_CursorChange != null) { m_CursorChange(ePkts); } }
                    if ((ePkts.pkts.pkChanged & WTPKT.ORIENTATION) != 0) { if (m_OrientationChange != null) { m_OrientationChange(ePkts); } }
                    if ((ePkts.pkts.pkChanged & WTPKT.ROTATION) != 0) { if (m_RotationChange != null) { m_RotationChange(ePkts); } }

                    return true;
                }
            }

            // Any other message returns false, leaving it to the caller's normal handling.
            return false;
        }
    }
}
