/*
 * Parses a Spectrum TAP block in two stages. The base setter classifies it from its length, flag
 * byte and the machine given to the constructor. This setter then recomputes the XOR checksum and
 * composes a description. For Spectrum headers, the type byte at offset 1 decides the wording and
 * which of the filename, length and two parameter fields appear. Data blocks report their sizes,
 * and an invalid checksum is appended as a note.
 */
namespace ZXTapePlayer
{
    using System;

    internal class Block_SpectrumTAP : Block
    {
        /// <summary>
        /// Stores the caller's machine before Data is assigned, since the base classifier's data
        /// tests depend on it.
        /// </summary>
        public Block_SpectrumTAP(Block.MachineT lastType) : base(Block.FileTypeT.FILE_TYPE_TAP)
        {
            this.machine = lastType;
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
                // marked corrupt also get a checksum result here.
                if (value.GetLength(0) != 0){
                    byte checksum = 0;
                    for (int i = 0; i < this.blockData.Length; i++){
                        checksum = (byte)(checksum ^ this.blockData[i]);
                    }
                    this.checksumValid = checksum == 0;
                    // Tested before the generic header branch, so Jupiter Ace headers never reach
                    // the Spectrum field parser below.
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
                                // The auto-run line is shown only below 0x8000; e.g. 0x0A, 0x00 at
                                // offsets 14-15 give 10 and show Auto-Run Line=10, while 0x00,
                                // 0x80 give 32768 and omit it.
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
                                // Byte 15 is printed directly as the variable's character.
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
                        // Appended after whichever label the switch picked, including the
                        // invalid-descriptor one.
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
        /// Ten characters from offsets 2 to 11, with 0x7F shown as code 0xA9 and other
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

        public int DataLength
        {
            get
            {
                return this.blockData[POS_DATA_LENGTH_LOW] + (0x100 * this.blockData[POS_DATA_LENGTH_HIGH]);
            }
        }

        /// <summary>
        /// Little-endian word at offsets 14 and 15; e.g. 0x00, 0x80 gives 32768.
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
        /// Offset 15, which is also the high byte of Param1Word.
        /// </summary>
        public int Param1Byte
        {
            get
            {
                return this.blockData[POS_SPECTRUM_PARAM1_BYTE];
            }
        }

        /// <summary>
        /// Returns the text written by the setter instead of the base getter's fixed wording.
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
