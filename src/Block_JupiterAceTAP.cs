/*
 * Wraps a tape block for the Jupiter Ace and gives it a display description and a transmit form.
 * The setter for Data passes the bytes to the base class first. It then sorts the block into a
 * dictionary header, a bytes header, a data block or a foreign header, and builds Description from
 * that. TxData rebuilds the transmitted bytes by putting a marker byte in front of blockData. The
 * file type, filename and declared length are read at fixed offsets in blockData, so they assume a
 * block of header size.
 */
using System;
using System.Collections.Generic;

namespace ZXTapePlayer
{
	class Block_JupiterAceTAP : Block
	{
		public Block_JupiterAceTAP ( MachineT lastType ) : base ( FileTypeT.FILE_TYPE_TAP )
		{
			machine		=	lastType;
		}
		
		public Block_JupiterAceTAP ( MachineT lastType, ref Block block ) : base ( FileTypeT.FILE_TYPE_TAP)
		{
			machine		=	lastType;
			// The new array is one byte shorter than the source, and the loop below copies every
			// source byte except index 0.
			blockData	=	new byte [ block.BlockLength - 1 ];		// Remove checksum

			for ( int c = 1; c < block.BlockLength; c ++ )
			{
				blockData [ c - 1 ]	=	block.Data [ c ];
			}
		}

		public override byte [] TxData  // New in V2.3: Used by Tape External Sound class to construct the data block to send to the TX interface
		{
			get
			{
				byte[] data	=	new byte [ BlockTxLength ];
				// The first byte tells a header from a data block; blockData follows it from index
				// 1.
				if ( BlockType == BlockT.BLOCK_HEADER )
				{
					data [ 0 ]	=	FILE_HEADER;
				}
				else
				{
					data [ 0 ]	=	FILE_BLOCK;
				}
				for ( int i = 0; i < BlockLength; i ++ )
				{
					data [ i + 1 ]	=	blockData [ i ];
				}
				return ( data );
			}
		}
		
		public override byte [] Data
		{ 
			get { return ( blockData ); }
			set
			{
				base.Data = value;

				// An empty block keeps its base-class state and gets no new description.
				if ( value.GetLength ( 0 ) == 0 ) { return; }			// Zero length block

				if ( BlockType == BlockT.BLOCK_HEADER ) 
				{
					if ( MachineType == MachineT.MACHINE_JUPITER_ACE && FileType == JUPITER_ACE_HEADER_DICTIONARY )					// Is this a Jupiter Ace dictionary?	
					{ 
						Description			=	"Dictionary  : " + Filename +
												" [Length=" + BlockLength.ToString() + 
												", Content Size=" + BlockDataLength.ToString() +
												", Data Size=" + DataLength.ToString() + "]";
						if ( !ChecksumValid ) { Description	+= " (Invalid Checksum)"; }
					} 
					else if ( MachineType == MachineT.MACHINE_JUPITER_ACE && FileType == JUPITER_ACE_HEADER_BYTES )			// Jupiter Ace bytes file?				
					{ 
						Description			=	"Bytes       : " + Filename +
												" [Length=" + DataLength.ToString() + "]";
						if ( !ChecksumValid ) { Description	+= " (Invalid Checksum)"; }
					} 
					else 
					{
						// A header that is neither a dictionary nor a bytes file is flagged
						// corrupt. On a non-Ace machine it is taken as a Spectrum header, and the
						// machine is switched to Spectrum.
						corrupt = true;																	// It's corrupt !
						if ( MachineType == MachineT.MACHINE_JUPITER_ACE )
						{
							Description			=	"Invalid header descriptor" +
													" [Length=" + BlockLength.ToString() + "]";
						}
						else
						{
							Description			=	"Spectrum header" +
													" [Length=" + BlockLength.ToString() + "]";
							machine				=	MachineT.MACHINE_SPECTRUM;
						}
					}
				}
				else 
				{
					// Data blocks that follow are labelled by the machine type that the header
					// set.
					if ( MachineType == MachineT.MACHINE_SPECTRUM )
					{
						Description				=	"{Spectrum data block [Length=" + BlockDataLength.ToString() + "]}";
					}
					else
					{
						if ( BlockType == BlockT.BLOCK_DATA )
						{
							Description				=	"{Data block [Length=" + BlockLength.ToString() + 
														", Content Size=" + BlockDataLength.ToString() + "]}";
							if ( !ChecksumValid ) { Description	+= " (Invalid Checksum)"; }
						}
						else
						{
							Description				=	"Unknown block type [Length=" + BlockLength.ToString() + "]}";
						}
					}
				}
			}
		}

		private byte FileType 
		{
			get 
			{
				return ( blockData [ POS_FILE_TYPE ] );
			}
		}

		public string Filename 
		{
			get
			{
				string		filename	=	"";
				char		char_temp;
			
				for ( int c = POS_JUPITER_ACE_TAP_FILENAME_START; c <= POS_JUPITER_ACE_TAP_FILENAME_END; c ++ )
				{
					// Byte 127 shows as character 169, and bytes outside 32 to 126 show as
					// character 167. For example, 0x0D becomes character 167 while 'A' stays 'A'.
					if ( blockData [ c ] == 127 ) 
					{
						char_temp		=	Convert.ToChar ( 169 );
					}
					else if ( ( blockData [ c ] < 32 ) || ( blockData [ c ] > 126 ) ) 
					{
						char_temp		=	Convert.ToChar ( 167 );		// Unprintable
					}
					else 
					{
						char_temp		=	Convert.ToChar ( blockData [ c ] );
					}

					filename			=	filename + char_temp;
				}

				return ( filename );
			}
		}

		/// <summary>
		/// Little-endian: a low byte of 0x00 and a high byte of 0x02 give 0 + 256 * 2 = 512.
		/// </summary>
		public int DataLength 
		{
			get
			{
				// Returns the data block length declared within the header (bytes 11 and 12)

				return ( blockData [ POS_JUPITER_ACE_TAP_DATA_LENGTH_LOW ] + 256 * blockData [ POS_JUPITER_ACE_TAP_DATA_LENGTH_HIGH ] );
			}
		}

		public override string Description 
		{
			get { return ( description ); }
		}

		public override int BlockTxLength  // Returns the tape block total length
		{
			// One extra byte makes room for the marker byte that TxData puts in front.
			get { return ( blockData.Length + 1 ); }
		}
		
		public override int BlockDataLength  // Returns the data block length (without the flag byte or checksum)
		{
			get { return ( blockData.Length - 1 ); }
		}
		
    }
}
