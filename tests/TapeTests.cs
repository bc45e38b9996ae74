/*
 * Builds tapes as byte arrays, saves them to temporary files, runs Program.Main on them with the
 * console redirected, and compares the printed lines or the written files with what is expected.
 * The helpers compose bottom-up: Words and Name give the little-endian fields, WithChecksum closes
 * a block, SpectrumHeader, AceBlocks and JupBlocks give whole blocks, Tap frames them with length
 * words, and Save and Run hand the file to the program. Main reads the tape lazily, printing each
 * Description before the next block is cut, so a listing holds every line up to a failure followed
 * by the error message.
 */
namespace ZXTapePlayer.Tests
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Xunit;

    /// <summary>
    /// Each test makes its tapes, runs the program's start on them and reads what it prints. The
    /// tests share the console, so they stay in this one class, which xunit runs in order.
    /// </summary>
    public class TapeTests
    {
        /// <summary>
        /// Four content bytes give the "Content Size=4" seen in the Spectrum and Ace listings.
        /// </summary>
        private static readonly byte[] Content = { 1, 2, 3, 4 };

        /// <summary>
        /// Appends the XOR of all bytes, so the XOR over the finished block, checksum included, is
        /// zero; the checksum tests flip one bit to break this.
        /// </summary>
        private static byte[] WithChecksum(params byte[] body)
        {
            return body.Concat(new[] { body.Aggregate((byte)0, (sum, b) => (byte)(sum ^ b)) }).ToArray();
        }

        /// <summary>
        /// Each int becomes two bytes, low byte first: 1000 gives 0xE8, 0x03.
        /// </summary>
        private static byte[] Words(params int[] words)
        {
            return words.SelectMany(w => new[] { (byte)w, (byte)(w >> 8) }).ToArray();
        }

        /// <summary>
        /// Pads to exactly ten ASCII characters, the width of a header name; a longer name would
        /// not be cut.
        /// </summary>
        private static byte[] Name(string name)
        {
            return Encoding.ASCII.GetBytes(name.PadRight(10));
        }

        /// <summary>
        /// Flag 0, type, ten name bytes, three words and a checksum make 19 bytes, the "Length=19"
        /// of the invalid header case.
        /// </summary>
        private static byte[] SpectrumHeader(byte type, string name, int length, int param1, int param2)
        {
            return WithChecksum(new byte[] { 0, type }.Concat(Name(name)).Concat(Words(length, param1, param2)).ToArray());
        }

        /// <summary>
        /// Flag 0xff, the four Content bytes and a checksum make the six-byte data block,
        /// "Length=6".
        /// </summary>
        private static byte[] SpectrumData()
        {
            return WithChecksum(new byte[] { 0xff }.Concat(Content).ToArray());
        }

        /// <summary>The blocks of a Jupiter Ace .tap: a dictionary and a bytes file, each with its data.</summary>
        private static byte[][] AceBlocks()
        {
            return new[]
            {
                WithChecksum(new byte[] { 0 }.Concat(Name("forth")).Concat(Words(4, 0, 0, 0, 0, 0, 0)).ToArray()),
                WithChecksum(Content),
                WithChecksum(new byte[] { 32 }.Concat(Name("pic")).Concat(Words(3, 0, 0, 0, 0, 0, 0)).ToArray()),
                WithChecksum(7, 8, 9),
            };
        }

        /// <summary>The same blocks as a .jup holds them, each behind its flag byte.</summary>
        private static byte[][] JupBlocks()
        {
            // Even indexes are headers and get flag 0; odd ones are data and get 0xff, so each
            // block grows by one byte.
            return AceBlocks().Select((b, i) => new[] { (byte)((i % 2) == 0 ? 0 : 0xff) }.Concat(b).ToArray()).ToArray();
        }

        private static byte[] Tap(params byte[][] blocks)
        {
            // Frames each block with its length word, as Split reads a .tap or .jup with no
            // prefix.
            return blocks.SelectMany(b => Words(b.Length).Concat(b)).ToArray();
        }

        private static byte[] Zx80(int length, int vars, int eLine)
        {
            // The file is all zeros apart from two words written at offsets 8 to 11.
            byte[] file = new byte[length];
            Words(vars, eLine).CopyTo(file, 8);
            return file;
        }

        private static string Save(string extension, byte[] bytes)
        {
            // A fresh GUID name keeps one test's files apart from another's.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        private static string[] Run(params string[] args)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // Main writes with Console.WriteLine, so swapping Console.Out captures its whole
            // listing, error messages included.
            Console.SetOut(output);
            try
            {
                Program.Main(args);
            }
            finally
            {
                // Restoring in finally keeps the console right even if Main throws an exception it
                // does not catch.
                Console.SetOut(console);
            }
            // The exit code is ignored; tests judge only by the printed lines.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void SpectrumTapListsHeaderAndData()
        {
            string tap = Save(".tap", Tap(SpectrumHeader(0, "hello", 4, 10, 4), SpectrumData()));
            Assert.Equal(new[] { "Program     : hello      [Length=4, Auto-Run Line=10, Vars Area=+4]", "{Data block [Length=6, Content Size=4]}" }, Run(tap));
        }

        [Fact]
        public void JupiterAceTapListsDictionaryAndBytes()
        {
            Assert.Equal(new[]
            {
                "Dictionary  : forth      [Length=26, Content Size=25, Data Size=4]",
                "{Data block [Length=5, Content Size=4]}",
                "Bytes       : pic        [Length=3]",
                "{Data block [Length=4, Content Size=3]}",
            }, Run(Save(".TAP", Tap(AceBlocks()))));
        }

        [Fact]
        public void JupReadsTheFileTypeAfterTheFlag()
        {
            Assert.Equal(new[]
            {
                "Dictionary  : forth      [Length=27, Content Size=25, Data Size=4]",
                "{Data block [Length=6, Content Size=4]}",
                "Bytes       : pic        [Length=3]",
                "{Data block [Length=5, Content Size=3]}",
            }, Run(Save(".jup", Tap(JupBlocks()))));
        }

        [Fact]
        public void TzxListsStandardSpeedDataBlocksAsData()
        {
            // Each block gets ID 0x10, a pause word of 1000 and its length word after the ten-byte
            // header, the three-byte prefix that Split skips.
            byte[] tzx = Encoding.ASCII.GetBytes("ZXTape!\u001a\u0001\u0014").Concat(new[] { SpectrumHeader(0, "hello", 4, 10, 4), SpectrumData() }.SelectMany(b => new byte[] { 0x10 }.Concat(Words(1000, b.Length)).Concat(b))).ToArray();
            Assert.Equal(new[] { "Program     : hello      [Length=4, Auto-Run Line=10, Vars Area=+4]", "{Data block [Length=6, Content Size=4]}" }, Run(Save(".tzx", tzx)));
        }

        [Fact]
        public void Zx80ListsSysVarsProgramAndVars()
        {
            // The expected counts 40, 6, 3 and 2 add up to the 51 bytes of the file.
            Assert.Equal(new[] { "ZX80 program [Sys Vars=40, Program=6, Vars=3, Extra=2]" }, Run(Save(".o", Zx80(51, 16384 + 46, 16384 + 49))));
        }

        [Fact]
        public void Zx80WithVarsNotBelowELineIsAllProgram()
        {
            Assert.Equal(new[] { "ZX80 program [Sys Vars=40, Program=50, Vars=0, Extra=4]" }, Run(Save(".o", Zx80(50, 16384 + 49, 16384 + 46))));
        }

        [Fact]
        public void TapWrittenAsTzxListsTheSame()
        {
            string tap = Save(".tap", Tap(SpectrumHeader(3, "scr", 4, 16384, 0), SpectrumData()));
            string tzx = Path.ChangeExtension(tap, ".tzx");
            string[] listing = Run(tap, tzx);
            Assert.Equal(listing, Run(tzx));
            // Bytes 8 and 9 follow the eight signature bytes and are the two extra characters
            // Write puts after TZX_SIGNATURE.
            Assert.Equal(new byte[] { 1, 20 }, File.ReadAllBytes(tzx).Skip(8).Take(2));
        }

        [Fact]
        public void JupWrittenAsJupiterAceTap()
        {
            string jup = Save(".jup", Tap(JupBlocks()));
            string tap = Path.ChangeExtension(jup, ".tap");
            Run(jup, tap);
            // The .tap written must equal the original Ace blocks, so each flag byte has to be
            // dropped.
            Assert.Equal(Tap(AceBlocks()), File.ReadAllBytes(tap));
        }

        [Fact]
        public void TxSendsJupiterAceBlocksBehindTheirFlagAndZx80UpToELine()
        {
            string tx = Path.GetTempFileName();
            Run(Save(".tap", Tap(AceBlocks())), "-tx", tx);
            // TX output has no length words: just each block, flag included, end to end.
            Assert.Equal(JupBlocks().SelectMany(b => b), File.ReadAllBytes(tx));
            byte[] o = Zx80(51, 16384 + 46, 16384 + 49);
            Run(Save(".o", o), "-tx", tx);
            // Only the first 49 bytes are sent, while the 30-byte cut file below is sent whole.
            Assert.Equal(o.Take(49), File.ReadAllBytes(tx));
            byte[] cut = o.Take(30).ToArray();
            Run(Save(".o", cut), "-tx", tx);
            Assert.Equal(cut, File.ReadAllBytes(tx));
        }

        [Fact]
        public void SpectrumHeaderKinds()
        {
            string tap = Save(".tap", Tap(
                SpectrumHeader(0, "nogo", 4, 0x8000, 4),
                SpectrumHeader(1, "nums", 9, 'a' << 8, 0),
                SpectrumHeader(2, "text", 9, 'b' << 8, 0),
                SpectrumHeader(3, "scr", 6912, 16384, 0),
                SpectrumHeader(7, "odd", 0, 0, 0)));
            Assert.Equal(new[]
            {
                "Program     : nogo       [Length=4, Vars Area=+4]",
                "Number Array: nums       [Variable=a()]",
                "Char Array  : text       [Variable=b$()]",
                "Code        : scr        [Start=16384, Length=6912]",
                "Invalid header descriptor [Length=19]",
            }, Run(tap));
        }

        [Fact]
        public void ChecksumNoteOnHeaderAndData()
        {
            byte[] header = SpectrumHeader(3, "scr", 4, 16384, 0);
            byte[] data = SpectrumData();
            // Index 18 is the header's last byte, its checksum; index 5 is the data block's
            // checksum.
            header[18] ^= 1;
            data[5] ^= 1;
            Assert.Equal(new[]
            {
                "Code        : scr        [Start=16384, Length=4] (Invalid Checksum)",
                "{Data block [Length=6, Content Size=4]} (Invalid Checksum)",
            }, Run(Save(".tap", Tap(header, data))));
        }

        [Fact]
        public void BlockRunningPastTheEndStopsTheListing()
        {
            byte[] tap = Tap(SpectrumHeader(0, "hello", 4, 10, 4), SpectrumData());
            // The header block and its length word fill bytes 0 to 20, the data length word sits
            // at 21 and 22, and the six data bytes from 23 need one more than remains, so Slice
            // fails after the header line is printed.
            Assert.Equal(new[] { "Program     : hello      [Length=4, Auto-Run Line=10, Vars Area=+4]", "The block at offset 23 runs past the end of the file" }, Run(Save(".tap", tap.Take(tap.Length - 1).ToArray())));
        }

        [Fact]
        public void EveryImageIsABitmap()
        {
            // Finds every static non-public Bitmap property of the resources class and expects
            // eleven, each loading to a non-null image.
            PropertyInfo[] images = typeof(Properties.Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic).Where(p => p.PropertyType == typeof(Bitmap)).ToArray();
            Assert.Equal(11, images.Length);
            Assert.All(images, p => Assert.NotNull(p.GetValue(null)));
        }
    }
}
