namespace ZXTapePlayer
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Sends a tape to the TX interface: the TxData of each block, in order. The TX interface is a
    /// device; where a machine lacks it, a plain file at the same path stands in for it.
    /// </summary>
    internal static class TapeExternalSound
    {
        public static void Send(string device, List<Block> blocks)
        {
            using (FileStream tx = new FileStream(device, FileMode.Create, FileAccess.Write))
            {
                foreach (Block block in blocks)
                {
                    byte[] data = block.TxData;
                    tx.Write(data, 0, data.Length);
                }
            }
        }
    }
}
