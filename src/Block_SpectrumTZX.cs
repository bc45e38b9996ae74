/*
 * Holds a TZX Spectrum block that is parsed like the TAP one. The base setter classifies the
 * bytes, and this setter recomputes the XOR checksum and builds a description from the header
 * fields. A second constructor wraps an existing block instead of parsing it. It copies that
 * block's bytes and computed state without reclassifying them and attaches a fixed three-byte
 * header in headerData, which Header and HeaderLength expose.
 */
namespace ZXTapePlayer
{
    using System;

    internal class Block_SpectrumTZX : Block
    {
        /// <summary>
        /// Stores the caller's machine before Data is assigned, because the base setter's data
        /// tests depend on it.
        /// </summary>
        public Block_SpectrumTZX(Block.MachineT lastType) : base(Block.FileTypeT.FILE_TYPE_TZX)
        {
            this.machine = lastType;
        }

        /// <summary>
        /// Copies bytes, description, corrupt flag, block type and checksum result straight from
        /// the source and bypasses the Data setter, so the source's classification is kept
        /// unchanged; only the machine comes from lastType rather than from the source.
        /// </summary>
        public Block_SpectrumTZX(Block.MachineT lastType, ref Block block) : base(Block.FileTypeT.FILE_TYPE_TZX)
        {
            this.machine = lastType;
            // Blocks built with the other constructor keep the empty header set by the base.
            this.headerData = new byte[3];
            this.headerData[0] = 0x10;
            this.headerData[1] = 0xe8;
            this.headerData[2] = 3;
            // The bytes are copied into a new array, so this block does not share its storage with
            // the source block.
            this.blockData = new byte[block.BlockLength];
            for (int i = 0; i < block.BlockLength; i++){
                this.blockData[i] = block.Data[i];
            }
            // Read through the virtual getter, so a plain Block source yields its fixed Empty or
            // Corrupt text while a subclass source yields its stored description.
            this.description = block.Description;
            this.corrupt = block.Corrupt;
            this.blockType = block.BlockType;
            this.checksumValid = block.ChecksumValid;
        }

        public override byte[] Data
        {
            get
            {
                return this.blockData;
            }
            set
            {
                base.Data = value;
                // Runs for every non-empty block, so ZX80 and ZX81 blocks and blocks the base
                // marked corrupt also get a checksum result.
                if (value.GetLength(0) != 0){
                    byte checksum = 0;
                    for (int i = 0; i < this.blockData.Length; i++){
                        checksum = (byte)(checksum ^ this.blockData[i]);
                    }
                    this.checksumValid = checksum == 0;
                    // Tested before the generic header branch, so Jupiter Ace headers skip the
                    // Spectrum field parser.
                    if ((this.MachineType == Block.MachineT.MACHINE_JUPITER_ACE) && (this.BlockType == Block.BlockT.BLOCK_HEADER))
                    {
                        this.Description = "Jupiter Ace header [Length=" + this.BlockLength.ToString() + "]";
                    }
                    else if (this.MachineType == Block.MachineT.MACHINE_CORRUPT){
                        this.Description = "Corrupt block";
                    }
                    else if (this.BlockType == Block.BlockT.BLOCK_HEADER){

                        switch (this.FileType)
                        {
                            case 0:
                                // The auto-run line appears only below 0x8000; e.g. 0x0A, 0x00 at
                                // offsets 14-15 show Auto-Run Line=10, while 0x00, 0x80 (32768)
                                // omit it.
                                if (this.Param1Word < 0x8000)
                                {
                                    this.Description = "Program     : " + this.Filename + " [Length=" + this.DataLength + ", Auto-Run Line=" +
                                                       this.Param1Word + ", Vars Area=+" + this.Param2Word + "]";
                                }
                                else
                                {
                                    this.Description = "Program     : " + this.Filename + " [Length=" + this.DataLength + ", Vars Area=+" +
                                                       this.Param2Word + "]";
                                }
                                break;
                            case 1:
                                // Byte 15 is printed directly as the variable's character, with
                                // "$()" added for character arrays below.
                                this.Description = "Number Array: " + this.Filename + " [Variable=" + Convert.ToChar(this.Param1Byte) + "()]";
                                break;
                            case 2:
                                this.Description = "Char Array  : " + this.Filename + " [Variable=" + Convert.ToChar(this.Param1Byte) + "$()]";
                                break;
                            case 3:
                                // Param1Word is printed in decimal as the start value.
                                this.Description = "Code        : " + this.Filename + " [Start=" + this.Param1Word.ToString() +
                                                   ", Length=" + this.DataLength.ToString() + "]";
                                break;
                            default:
                                this.Description = "Invalid header descriptor [Length=" + this.BlockLength.ToString() + "]";
                                break;
                        }
                        // Added after any label from the switch, including the invalid-descriptor
                        // one.
                        if (this.ChecksumValid == false){
                            this.Description = this.Description + " (Invalid Checksum)";
                        }
                    }
                    else if (this.BlockType == Block.BlockT.BLOCK_DATA)
                    {
                        // Length counts every byte, while Content Size is two fewer.
                        this.Description = "{Data block [Length=" + this.BlockLength.ToString() + ", Content Size=" + this.BlockDataLength.ToString() + "]}";
                        if (this.ChecksumValid == false){
                            this.Description = this.Description + " (Invalid Checksum)";
                        }
                    }
                    else if (this.MachineType == Block.MachineT.MACHINE_JUPITER_ACE)
                    {
                        this.Description = "{Jupiter Ace data block [Length=" + this.BlockDataLength.ToString() + "]}";
                    }
                    else{
                        // E.g. a Spectrum block that is neither a 19-byte header starting with 0
                        // nor starts with 0xFF.
                        this.Description = "Unknown block type [Length=" + this.BlockLength.ToString() + "]}";
                    }
                }
            }
        }

        private byte FileType
        {
            get
            {
                return this.blockData[POS_SPECTRUM_PROGRAM_TYPE];
            }
        }

        /// <summary>
        /// Always ten characters from offsets 2 to 11, with 0x7F shown as code 0xA9 and other
        /// non-printable bytes as code 0xA7.
        /// </summary>
        public string Filename
        {
            get
            {
                string str = "";
                for (int i = POS_FILENAME_START; i <= POS_FILENAME_END; i++){
                    char ch;
                    if (this.blockData[i] == 0x7f){
                        ch = Convert.ToChar(0xa9);
                    }
                    else if ((this.blockData[i] < 0x20) || (this.blockData[i] > 0x7e)){
                        ch = Convert.ToChar(0xa7);
                    }
                    else{
                        ch = Convert.ToChar(this.blockData[i]);
                    }
                    str = str + ch;
                }
                return str;
            }
        }

        /// <summary>
        /// Little-endian word at offsets 12 and 13; e.g. 0x00, 0x1B gives 6912.
        /// </summary>
        public int DataLength
        {
            get
            {
                return this.blockData[POS_DATA_LENGTH_LOW] + (0x100 * this.blockData[POS_DATA_LENGTH_HIGH]);
            }
        }

        /// <summary>
        /// Little-endian word at offsets 14 and 15.
        /// </summary>
        public int Param1Word
        {
            get
            {
                return this.blockData[POS_SPECTRUM_PARAM1_WORD_LOW] + (0x100 * this.blockData[POS_SPECTRUM_PARAM1_WORD_HIGH]);
            }
        }

        /// <summary>
        /// Little-endian word at offsets 16 and 17.
        /// </summary>
        public int Param2Word
        {
            get
            {
                return this.blockData[POS_SPECTRUM_PARAM2_WORD_LOW] + (0x100 * this.blockData[POS_SPECTRUM_PARAM2_WORD_HIGH]);
            }
        }

        /// <summary>
        /// Offset 15, the same byte as the high byte of Param1Word.
        /// </summary>
        public int Param1Byte
        {
            get
            {
                return this.blockData[POS_SPECTRUM_PARAM1_BYTE];
            }
        }

        /// <summary>
        /// Returns the text written by the setter or copied by the wrapping constructor.
        /// </summary>
        public override string Description
        {
            get
            {
                return this.description;
            }
        }
    }
}
