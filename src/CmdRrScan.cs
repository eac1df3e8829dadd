/*
 * Defines two scan commands for the CmdRr base: TRAYSCAN, which also stores an antenna number, and
 * WIRELESSSCAN.
 */
namespace TagTool;

using System.IO.Ports;

public class CmdRrTrayScan : CmdRr
{
    public int Antenna { get; set; }

    public CmdRrTrayScan(int antenna) : base("TRAYSCAN", true)
    {
        Antenna = antenna;
    }
}

public class CmdRrWirelessScan : CmdRr
{
    public CmdRrWirelessScan() :
        base("WIRELESSSCAN", true)
    { }
}
