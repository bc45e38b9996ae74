/*
 * Holds one tape block's raw bytes and classifies them when Data is assigned. The setter copies
 * the bytes and decides whether the block is a header, a data block or corrupt. It bases that on
 * the length, the first byte, the file format and the machine already stored in the instance. It
 * then clears the corrupt flag and records an XOR checksum result. Subclasses set the machine
 * field in their constructors before assigning Data, so the same bytes can be classified
 * differently depending on that value. The offset constants locate header fields inside blockData
 * for those subclasses.
 */
namespace ZXTapePlayer
{
    using System;

    public class Block
    {
        protected byte[] blockData;
        protected Block.BlockT blockType;
        /// <summary>
        /// The Data setter computes this only for Spectrum and Jupiter Ace blocks and clears it for
        /// corrupt ones; for ZX80 and ZX81 blocks it keeps its earlier value, which is false after
        /// construction.
        /// </summary>
        protected bool checksumValid;
        protected byte[] headerData;
        /// <summary>
        /// Values of the Jupiter Ace header type byte, tested by the JUP subclass: 0x20 for bytes
        /// and 0 for a dictionary.
        /// </summary>
        protected const byte JUPITER_ACE_HEADER_BYTES = 0x20;
        protected const byte JUPITER_ACE_HEADER_DICTIONARY = 0;
        /// <summary>
        /// Jupiter Ace header lengths are 27 bytes in JUP files and 26 in TAP files; the 26-byte
        /// form is recognised by length alone, with no first-byte check.
        /// </summary>
        protected const byte JUPITER_ACE_JUP_HEADER_LENGTH = 0x1b;
        protected const byte JUPITER_ACE_TAP_HEADER_LENGTH = 0x1a;
        /// <summary>
        /// True from construction until Data classifies a non-empty block; assigning an empty array
        /// leaves it unchanged.
        /// </summary>
        protected bool corrupt;
        protected string description;
        /// <summary>
        /// First-byte flag values: 0 marks a header and 0xFF a data block.
        /// </summary>
        protected const byte FILE_BLOCK = 0xff;
        protected const byte FILE_HEADER = 0;
        protected Block.FileTypeT fileType;
        protected Block.MachineT machine;
        /// <summary>
        /// The 16-bit length is stored low byte first; e.g. 0x00 at offset 12 and 0x1B at offset 13
        /// give 0x1B00 = 6912.
        /// </summary>
        protected const int POS_DATA_LENGTH_HIGH = 13;
        protected const int POS_DATA_LENGTH_LOW = 12;
        protected const int POS_FILE_TYPE = 0;
        protected const int POS_FILENAME_END = 11;
        protected const int POS_FILENAME_START = 2;
        protected const int POS_JUPITER_ACE_TAP_DATA_LENGTH_HIGH = 12;
        protected const int POS_JUPITER_ACE_TAP_DATA_LENGTH_LOW = 11;
        protected const int POS_JUPITER_ACE_TAP_FILENAME_END = 10;
        protected const int POS_JUPITER_ACE_TAP_FILENAME_START = 1;
        /// <summary>
        /// Offset 15 serves both as the single-byte parameter and as the high byte of the first
        /// word parameter.
        /// </summary>
        protected const int POS_SPECTRUM_PARAM1_BYTE = 15;
        protected const int POS_SPECTRUM_PARAM1_WORD_HIGH = 15;
        protected const int POS_SPECTRUM_PARAM1_WORD_LOW = 14;
        protected const int POS_SPECTRUM_PARAM2_WORD_HIGH = 0x11;
        protected const int POS_SPECTRUM_PARAM2_WORD_LOW = 0x10;
        protected const int POS_SPECTRUM_PROGRAM_TYPE = 1;
        protected const byte SPECTRUM_HEADER_LENGTH = 0x13;

        /// <summary>
        /// Starts every block as corrupt with empty arrays, so the length getters work before Data
        /// is assigned.
        /// </summary>
        public Block(Block.FileTypeT progFileType)
        {
            this.fileType = progFileType;
            this.corrupt = true;
            this.checksumValid = false;
            this.blockType = Block.BlockT.BLOCK_CORRUPT;
            this.machine = Block.MachineT.MACHINE_CORRUPT;
            this.description = "Unknown block";
            this.blockData = new byte[0];
            this.headerData = new byte[0];
        }

        public enum BlockT
        {
            BLOCK_CORRUPT = 0,
            BLOCK_DATA = 2,
            BLOCK_HEADER = 1
        }

        public enum FileTypeT
        {
            FILE_TYPE_JUP = 1,
            FILE_TYPE_O = 4,
            FILE_TYPE_P = 3,
            FILE_TYPE_P81 = 5,
            FILE_TYPE_TAP = 0,
            FILE_TYPE_TZX = 2
        }

        public enum MachineT
        {
            MACHINE_CORRUPT = 0,
            MACHINE_JUPITER_ACE = 2,
            MACHINE_SPECTRUM = 1,
            MACHINE_ZX80 = 3,
            MACHINE_ZX81 = 4
        }
        public virtual byte[] TxData
        {
            get
            {
                return this.blockData;
            }
        }

        public virtual byte[] Data
        {
            get
            {
                return this.blockData;
            }
            set
            {
                // The input is copied, so later changes to the caller's array do not reach the
                // block; an empty input returns here and leaves type, machine, corrupt flag and
                // checksum as they were.
                this.blockData = new byte[value.GetLength(0)];
                if (value.GetLength(0) == 0){
                    return;
                }
                Array.Copy(value, this.blockData, this.blockData.Length);
                // Header tests come first and may set the machine; each one excludes the other
                // machine, so a block already tied to Spectrum skips both Jupiter Ace header
                // tests, and the reverse.
                if ((this.machine != Block.MachineT.MACHINE_JUPITER_ACE) && ((this.blockData.Length == SPECTRUM_HEADER_LENGTH) && (this.blockData[0] == FILE_HEADER)))
                {
                    this.machine = Block.MachineT.MACHINE_SPECTRUM;
                    this.blockType = Block.BlockT.BLOCK_HEADER;
                }
                else if ((this.machine != Block.MachineT.MACHINE_SPECTRUM) && (this.blockData.Length == JUPITER_ACE_TAP_HEADER_LENGTH))
                {
                    this.machine = Block.MachineT.MACHINE_JUPITER_ACE;
                    this.blockType = Block.BlockT.BLOCK_HEADER;
                }
                else if ((this.machine != Block.MachineT.MACHINE_SPECTRUM) && ((this.blockData.Length == JUPITER_ACE_JUP_HEADER_LENGTH) && (this.blockData[0] == FILE_HEADER)))
                {
                    this.machine = Block.MachineT.MACHINE_JUPITER_ACE;
                    this.blockType = Block.BlockT.BLOCK_HEADER;
                }
                else if (((this.machine == Block.MachineT.MACHINE_SPECTRUM) && ((this.fileType == Block.FileTypeT.FILE_TYPE_TAP) || (this.fileType == Block.FileTypeT.FILE_TYPE_TZX))) && (this.blockData[0] == FILE_BLOCK))
                {
                    this.blockType = Block.BlockT.BLOCK_DATA;
                }
                else if (((this.machine == Block.MachineT.MACHINE_JUPITER_ACE) && (this.fileType != Block.FileTypeT.FILE_TYPE_TAP)) && (this.blockData[0] == FILE_BLOCK))
                {
                    this.blockType = Block.BlockT.BLOCK_DATA;
                }
                else if ((this.machine == Block.MachineT.MACHINE_JUPITER_ACE) && (this.fileType == Block.FileTypeT.FILE_TYPE_TAP))
                {
                    this.blockType = Block.BlockT.BLOCK_DATA;
                }
                else if (this.machine == Block.MachineT.MACHINE_ZX81)
                {
                    this.blockType = Block.BlockT.BLOCK_DATA;
                }
                else if (this.machine == Block.MachineT.MACHINE_ZX80)
                {
                    this.blockType = Block.BlockT.BLOCK_DATA;
                }
                else
                {
                    // Reached e.g. when the machine is still MACHINE_CORRUPT and the block is no
                    // header, or when a Spectrum block does not start with 0xFF.
                    this.blockType = Block.BlockT.BLOCK_CORRUPT;
                    this.corrupt = true;
                    this.checksumValid = false;
                    return;
                }
                this.corrupt = false;
                if ((this.machine == Block.MachineT.MACHINE_SPECTRUM) || (this.machine == Block.MachineT.MACHINE_JUPITER_ACE))
                {
                    // The block is valid when the XOR of all its bytes is zero; e.g. 0xFF, 0x12,
                    // 0xED: 0xFF^0x12 = 0xED, 0xED^0xED = 0, so it is valid.
                    byte checksum = 0;
                    for (int i = 0; i < this.blockData.Length; i++)
                    {
                        checksum = (byte)(checksum ^ this.blockData[i]);
                    }
                    this.checksumValid = checksum == 0;
                }
            }
        }

        public bool ChecksumValid
        {
            get
            {
                return this.checksumValid;
            }
        }

        public int BlockLength
        {
            get
            {
                return this.blockData.Length;
            }
        }

        public virtual int BlockTxLength
        {
            get
            {
                return this.blockData.Length;
            }
        }

        public virtual int BlockDataLength
        {
            get
            {
                // Two bytes fewer than the block; e.g. 19 gives 17, and an empty block gives -2.
                return (this.blockData.Length - 2);
            }
        }

        public Block.BlockT BlockType
        {
            get
            {
                return this.blockType;
            }
        }

        public Block.MachineT MachineType
        {
            get
            {
                return this.machine;
            }
        }

        public virtual string Description
        {
            get
            {
                // Ignores the stored description; subclasses override only this getter to return
                // it, while they share the setter below.
                if ((this.corrupt == false) && (this.blockData.Length == 0))
                {
                    return "Empty block [Length=0]";
                }
                return "Corrupt block";
            }
            set
            {
                this.description = value;
            }
        }

        public virtual byte[] Header
        {
            get
            {
                return this.headerData;
            }
        }

        public int HeaderLength
        {
            get
            {
                return this.headerData.Length;
            }
        }

        public bool Corrupt
        {
            get
            {
                return this.corrupt;
            }
            set
            {
                // Any assignment, true or false, replaces the description with a corrupt message.
                this.corrupt = value;
                this.description = "Corrupt block!";
            }
        }
    }
}
