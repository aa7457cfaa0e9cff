/*
 * Wraps native printer enumeration and device-context calls in managed objects for callers that
 * pick a printer, a paper and then print pages. PrintInfo asks the native side once for a linked
 * list of Printer nodes, and each Printer builds its own linked list of Paper nodes from its name
 * and port when it is constructed. A chosen Paper's number and orientation then go into
 * Printer.createDC, and the resulting DeviceContext drives StartPage, EndPage and EndDoc on the
 * native handle. Printers and papers share the singly linked List and ListNode types below rather
 * than a collection class.
 */
using System.Runtime.InteropServices;

namespace PrintUtil {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base for items kept in a List; a node links to at most one successor through _next.
    /// </summary>
    public class ListNode
    {
        private ListNode _node;
        private ListNode _next;

        public ListNode()
        {
            _next = null;
        }

        /// <summary>
        /// Replaces any existing successor, so a node can belong to only one chain at a time.
        /// </summary>
        public void setNext(ListNode node)
        {
            _next = node;
        }

        public ListNode node()
        {
            return _node;
        }

        public ListNode next()
        {
            return _next;
        }
    }

    public class List
    {
        private ListNode _head;
        private ListNode _tail;

        public List()
        {
            _head = null;
            _tail = null;
        }

        /// <summary>
        /// Appends at the tail in constant time; on an empty list the node becomes both head and
        /// tail.
        /// </summary>
        public void add(ListNode node)
        {
            if (_head != null) {
                _tail.setNext(node);
                _tail = node;
            } else {
                _tail = node;
                _head = node;
            }
        }

        /// <summary>
        /// Null when nothing has been added; walk the chain from here with next().
        /// </summary>
        public ListNode head()
        {
            return _head;
        }
    }

    /// <summary>
    /// Holds two unsigned values, with x read back as width and y as height.
    /// </summary>
    public class Size
    {
        private uint _x;
        private uint _y;

        public Size(uint x, uint y)
        {
            _x = x;
            _y = y;
        }

        public uint height()
        {
            return _y;
        }

        public uint width()
        {
            return _x;
        }
    }

    public sealed class Paper : ListNode
    {
        private Size _paper;
        private string _name;
        /// <summary>
        /// Holds Landscape (0) or Portrait (1) and starts as Portrait; createDC reads it, so
        /// setOrientation must run before createDC for a change to take effect.
        /// </summary>
        private int _orientation;
        /// <summary>
        /// Native paper number that createDC forwards to the native side.
        /// </summary>
        private ushort _paperNum;

        public const int Landscape = 0;
        public const int Portrait = 1;

        public Paper(string name, Size paper, ushort paperNum)
        {
            _orientation = Paper.Portrait;
            _paperNum = paperNum;
            _name = name;
            _paper = paper;
        }

        public Size size()
        {
            return _paper;
        }

        public override string ToString()
        {
            return _name;
        }

        public ushort paperNum()
        {
            return _paperNum;
        }

        public int orientation()
        {
            return _orientation;
        }

        public void setOrientation(int o)
        {
            _orientation = o;
        }
    }

    public class DeviceContext
    {
        /// <summary>
        /// Raw native handle that every method here passes straight to the Module functions.
        /// </summary>
        private unsafe HDC__* _hDC;

        public unsafe DeviceContext(HDC__* hDC)
        {
            _hDC = hDC;
        }

        public unsafe int asLong()
        {
            return (int)_hDC;
        }

        /// <summary>
        /// Each Size pairs the results of two GetDeviceCaps queries on the same handle, the first
        /// becoming width and the second height.
        /// </summary>
        public unsafe Size measurableSize()
        {
            return new Size((uint)Module.GetDeviceCaps(_hDC, 4), (uint)Module.GetDeviceCaps(_hDC, 6));
        }

        public unsafe Size pixelSize()
        {
            return new Size((uint)Module.GetDeviceCaps(_hDC, 8), (uint)Module.GetDeviceCaps(_hDC, 10));
        }

        public unsafe Size resolution()
        {
            return new Size((uint)Module.GetDeviceCaps(_hDC, 88), (uint)Module.GetDeviceCaps(_hDC, 90));
        }

        public unsafe void EndDoc()
        {
            Module.EndDoc(_hDC);
        }

        /// <summary>
        /// Marshalled as a one-byte bool, and true whenever the native StartPage result is nonzero.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool StartPage()
        {
            return Module.StartPage(_hDC) != 0;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool EndPage()
        {
            return Module.EndPage(_hDC) != 0;
        }

        public unsafe void testDraw()
        {
            Module.drawStuff(_hDC);
        }
    }

    public sealed class Printer : ListNode
    {
        private List _papers;
        private string _name;
        private unsafe ushort* _ungcName;
        private string _port;
        private unsafe ushort* _ungcPort;
        private string _driver;
        private unsafe ushort* _ungcDriver;

        /// <summary>
        /// Keeps each wide string twice, as a managed string for the getters and as a native copy
        /// for later native calls. Each buffer is length times two bytes plus two for the
        /// terminator, so a two-character name gets six bytes.
        /// </summary>
        public unsafe Printer(ushort *name, ushort *port, ushort *driver)
        {
            _name = new string((char*)name);
            _port = new string((char*)port);
            _driver = new string((char*)driver);
            uint a = Module.wcslen(name);
            ushort *s = (ushort *)Module.@new(a * 2 + 2);
            _ungcName = s;
            Module.wcscpy(_ungcName, name);
            uint b = Module.wcslen(port);
            ushort *c = (ushort *)Module.@new(b * 2 + 2);
            _ungcPort = c;
            Module.wcscpy(_ungcPort, port);
            uint d = Module.wcslen(driver);
            ushort *e = (ushort *)Module.@new(d * 2 + 2);
            _ungcDriver = e;
            Module.wcscpy(_ungcDriver, driver);
            // The paper list is built here, so it reflects the printer's papers as they were when
            // this Printer was constructed.
            _papers = Module.createPaperList(name, port);
        }

        public List papers()
        {
            return _papers;
        }

        public string driver()
        {
            return _driver;
        }

        public string port()
        {
            return _port;
        }

        public string name()
        {
            return _name;
        }

        public override string ToString()
        {
            return _name;
        }

        public unsafe int maxCopies()
        {
            return Module.DeviceCapabilitiesW(_ungcName, _ungcPort, 18, null, null);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool supportCollate()
        {
            return Module.DeviceCapabilitiesW(_ungcName, _ungcPort, 22, null, null) != 0;
        }

        /// <summary>
        /// Uses the native driver and name copies together with the paper's number and current
        /// orientation.
        /// </summary>
        public unsafe DeviceContext createDC(Paper paper, int numCopies, [MarshalAs(UnmanagedType.U1)] bool collate)
        {
            return Module.createDC(_ungcDriver, _ungcName, paper.paperNum(), paper.orientation(), numCopies, collate);
        }
    }

    public sealed class PrintInfo
    {
        private List _printers;

        /// <summary>
        /// The printer list is queried once here and the same List is returned by every printers()
        /// call.
        /// </summary>
        public PrintInfo()
        {
            _printers = Module.createPrinterList();
        }

        public List printers()
        {
            return _printers;
        }
    }
}
