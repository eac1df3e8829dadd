// Stand-in for the vendor's EPC decoding (RREncryption), written from TagTool's calls; its real algorithm is in no file here, so an EPC decodes plainly to its bytes as upper-case hex, with no stations.
using System;

public static class RREncryption
{
    public static bool rrDecodeEPC(byte[] epc, out string name, out uint stations)
    {
        name = rrDecodeEPC_Legacy(epc);
        stations = 0;
        return name.Length > 0;
    }

    public static string rrDecodeEPC_Legacy(byte[] epc)
    {
        if (epc == null || epc.Length == 0)
            return "";

        return BitConverter.ToString(epc).Replace("-", "");
    }
}
