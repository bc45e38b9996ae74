/*
 * Parses a JUP-format block in two stages. The base setter classifies it first. This setter then
 * recomputes the checksum without the flag byte and writes a description from the header fields.
 * Dictionary and bytes headers are told apart by the type byte at offset 1. A header that is
 * neither of these is marked corrupt, and if the base had not classed it as a Jupiter Ace header,
 * it is labelled as a Spectrum one and the machine is set to Spectrum.
 */
namespace ZXTapePlayer
{
    using System;

    /// <summary>
    /// JUP file block. Byte 0 is the flag (0 for a header, 0xFF for data) and byte 1 the file type,
    /// so header fields sit one byte higher than in a Jupiter Ace TAP block.
    /// </summary>
    internal class Block_JupiterAceJUP : Block
    {
        /// <summary>
        /// Stores the caller's machine before Data is assigned, because the base setter's data
        /// tests depend on it.
        /// </summary>
        public Block_JupiterAceJUP(Block.MachineT lastType) : base(Block.FileTypeT.FILE_TYPE_JUP)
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
                if (value.GetLength(0) != 0){

                    // Starts at index 1, so byte 0 (the flag) is not part of the checksum.
                    // This overrides the result the base computed over all bytes.
                    byte checksum = 0;
                    for (int i = 1; i < this.blockData.Length; i++){
                        checksum = (byte)(checksum ^ this.blockData[i]);
                    }
                    this.checksumValid = checksum == 0;
                    if (this.BlockType == Block.BlockT.BLOCK_HEADER){

                        // Dictionary headers show the block length, BlockDataLength and the 16-bit
                        // length at offsets 12-13; e.g. a 27-byte header with 0x00, 0x02 there
                        // shows Length=27, Content Size=25, Data Size=512.
                        if ((this.MachineType == Block.MachineT.MACHINE_JUPITER_ACE) &&
                            (this.FileType == JUPITER_ACE_HEADER_DICTIONARY))
                        {
                            this.Description = "Dictionary  : " + this.Filename +
                                    " [Length=" + this.BlockLength.ToString() +
                                    ", Content Size=" + this.BlockDataLength.ToString() +
                                    ", Data Size=" + this.DataLength.ToString() + "]";

                            if (this.ChecksumValid == false){
                                this.Description = this.Description + " (Invalid Checksum)";
                            }
                        }
                        else if ((this.MachineType == Block.MachineT.MACHINE_JUPITER_ACE) &&
                            (this.FileType == JUPITER_ACE_HEADER_BYTES))
                        {
                            // Bytes headers show only the 16-bit length at offsets 12-13.
                            this.Description = "Bytes       : " + this.Filename +
                                " [Length=" + this.DataLength.ToString() + "]";

                            if (this.ChecksumValid == false){
                                this.Description = this.Description + " (Invalid Checksum)";
                            }
                        }
                        else{
                            // Marks the block corrupt even though the base just cleared the flag;
                            // a 19-byte header starting with 0 is classed by the base as Spectrum
                            // and always ends up here.
                            this.corrupt = true;
                            if (this.MachineType == Block.MachineT.MACHINE_JUPITER_ACE){
                                this.Description = "Invalid header descriptor [Length=" + this.BlockLength.ToString() + "]";
                            }
                            else{
                                this.Description = "Spectrum header [Length=" + this.BlockLength.ToString() + "]";
                                this.machine = Block.MachineT.MACHINE_SPECTRUM;
                            }
                        }
                    }
                    else if (this.MachineType == Block.MachineT.MACHINE_SPECTRUM){
                        // Spectrum data blocks get no checksum note, unlike Jupiter Ace data
                        // blocks below.
                        this.Description = "{Spectrum data block [Length=" + this.BlockDataLength.ToString() + "]}";
                    }
                    else if (this.BlockType == Block.BlockT.BLOCK_DATA)
                    {
                        this.Description = "{Data block [Length=" + this.BlockLength.ToString() +
                                           ", Content Size=" + this.BlockDataLength.ToString() + "]}";

                        if (this.ChecksumValid == false){
                            this.Description = this.Description + " (Invalid Checksum)";
                        }
                    }
                    else{
                        // Reached for blocks the base left as BLOCK_CORRUPT on any machine other
                        // than Spectrum.
                        this.Description = "Unknown block type [Length=" + this.BlockLength.ToString() + "]}";
                    }
                }
            }
        }

        private byte FileType
        {
            get
            {
                return this.blockData[1];
            }
        }

        /// <summary>
        /// Ten characters from offsets 2 to 11; printable bytes 0x20-0x7E pass through, 0x7F
        /// becomes the character with code 0xA9 and any other byte code 0xA7, so the length is
        /// always ten.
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
        /// Little-endian word at offsets 12 and 13; e.g. 0x00, 0x02 gives 512.
        /// </summary>
        public int DataLength
        {
            get
            {
                return this.blockData[POS_DATA_LENGTH_LOW] + (0x100 * this.blockData[POS_DATA_LENGTH_HIGH]);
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
