namespace ZXTapePlayer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// The start: lists the blocks of a tape file, one Description a line, then writes the tape as
    /// a TZX file or a Jupiter Ace TAP, or sends it to the TX interface, when asked to.
    /// </summary>
    internal static class Program
    {
        private const string TZX_SIGNATURE = "ZXTape!\u001a";

        internal static int Main(string[] args)
        {
            bool tx = (args.Length == 3) && (args[1] == "-tx");
            if ((args.Length == 0) || ((args.Length > 2) && !tx))
            {
                Console.WriteLine("Usage: ZXTapePlayer <tape file> [<out.tzx> | <out.tap> | -tx <path>]");
                return 1;
            }
            List<Block> blocks = new List<Block>();
            try
            {
                Read(args[0], blocks);
                if (tx)
                {
                    TapeExternalSound.Send(args[2], blocks);
                }
                else if (args.Length == 2)
                {
                    Write(args[1], blocks);
                }
            }
            catch (Exception e) when ((e is IOException) || (e is InvalidDataException) || (e is UnauthorizedAccessException))
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Creates the block class of the format for each block of the file, with the MachineType of
        /// the block before it, and prints its Description as soon as it is read.
        /// </summary>
        private static void Read(string path, List<Block> blocks)
        {
            byte[] file = File.ReadAllBytes(path);
            Func<Block.MachineT, Block> create;
            IEnumerable<byte[]> parts = Split(file, 0, 0);
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".tap":
                    // A Jupiter Ace tape starts with a 26-byte header, which has no flag byte.
                    if ((file.Length > 1) && ((file[0] + (0x100 * file[1])) == 0x1a))
                    {
                        create = m => new Block_JupiterAceTAP(m);
                    }
                    else
                    {
                        create = m => new Block_SpectrumTAP(m);
                    }
                    break;
                case ".jup":
                    create = m => new Block_JupiterAceJUP(m);
                    break;
                case ".tzx":
                    if ((file.Length < 10) || (Encoding.ASCII.GetString(file, 0, 8) != TZX_SIGNATURE))
                    {
                        throw new InvalidDataException(path + " has no TZX header");
                    }
                    create = m => new Block_SpectrumTZX(m);
                    parts = Split(file, 10, 3);
                    break;
                case ".o":
                    create = m => new Block_ZX80(Block.FileTypeT.FILE_TYPE_O);
                    parts = new byte[][] { file };
                    break;
                default:
                    throw new InvalidDataException("Unknown tape file extension: " + path);
            }
            Block.MachineT last = Block.MachineT.MACHINE_CORRUPT;
            foreach (byte[] part in parts)
            {
                Block block = create(last);
                block.Data = part;
                last = block.MachineType;
                blocks.Add(block);
                Console.WriteLine(block.Description);
            }
        }

        /// <summary>
        /// Yields the blocks stored from start on, each behind a prefix of prefixLength bytes (the
        /// ID and pause word of a TZX standard speed data block) and its little-endian length word.
        /// </summary>
        private static IEnumerable<byte[]> Split(byte[] file, int start, int prefixLength)
        {
            int pos = start;
            while (pos < file.Length)
            {
                if ((prefixLength != 0) && (file[pos] != 0x10))
                {
                    throw new InvalidDataException("TZX block ID 0x" + file[pos].ToString("X2") + " is not read; reading stops here");
                }
                byte[] length = Slice(file, pos + prefixLength, 2);
                pos += prefixLength + 2;
                byte[] part = Slice(file, pos, length[0] + (0x100 * length[1]));
                pos += part.Length;
                yield return part;
            }
        }

        private static byte[] Slice(byte[] file, int start, int length)
        {
            if ((start + length) > file.Length)
            {
                throw new InvalidDataException("The block at offset " + start + " runs past the end of the file");
            }
            byte[] part = new byte[length];
            Array.Copy(file, start, part, 0, length);
            return part;
        }

        /// <summary>
        /// Writes a .tzx of the Block_SpectrumTZX copies, or a Jupiter Ace .tap of the
        /// Block_JupiterAceTAP copies, which drop the flag byte of a JUP block.
        /// </summary>
        private static void Write(string path, List<Block> blocks)
        {
            string extension = Path.GetExtension(path).ToLowerInvariant();
            if ((extension != ".tzx") && (extension != ".tap"))
            {
                throw new InvalidDataException("Unknown output file extension: " + path);
            }
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                if (extension == ".tzx")
                {
                    writer.Write(Encoding.ASCII.GetBytes(TZX_SIGNATURE + "\u0001\u0014"));
                }
                for (int i = 0; i < blocks.Count; i++)
                {
                    Block block = blocks[i];
                    Block copy;
                    if (extension == ".tzx")
                    {
                        copy = new Block_SpectrumTZX(block.MachineType, ref block);
                    }
                    else
                    {
                        copy = new Block_JupiterAceTAP(block.MachineType, ref block);
                    }
                    writer.Write(copy.Header);
                    writer.Write((ushort)copy.BlockLength);
                    writer.Write(copy.Data);
                }
            }
        }
    }
}
