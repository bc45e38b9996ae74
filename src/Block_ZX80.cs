using System;

namespace ZXTapePlayer
{
	class Block_ZX80 : Block
	{
		public Block_ZX80 ( FileTypeT fileType ) : base ( fileType )
		{
			machine		=	MachineT.MACHINE_ZX80;
		}

		public override byte [] TxData  // Used by Tape External Sound class to construct the data block to send to the TX interface
		{
			get
			{
				byte [] data;
				int		basSize;

				if ( blockData.Length == 0 ) { return ( blockData ); }	// Return the empty block if there's no data
                
				// Bytes 10 and 11 hold a little-endian address; taking away 16384 gives the number
				// of bytes to send, no more than the block holds. For example, 0x4200 gives 16896 - 16384 = 512.
				basSize		=	blockData [ 10 ] + ( blockData [ 11 ] << 8 );
                basSize		=	Math.Min ( basSize - 16384, blockData.Length );
				data		=	new byte [ basSize ];
				Array.Copy ( blockData, data, basSize );
                return ( data );
			}
		}

		public override byte [] Data
		{ 
			get { return ( blockData ); }
			set
			{
				base.Data = value;
				if ( value.GetLength ( 0 ) == 0 ) { return; }							// Zero length block
				
				int		varsStart		=	blockData [ 8 ] + ( blockData [ 9 ] << 8 );
				int		varsEnd			=	blockData [ 10 ] + ( blockData [ 11 ] << 8 );
				// The same offsets are treated as addresses. Program size = varsStart - 16384 -
				// 40, leaving 40 bytes for system variables, and Extra counts any bytes beyond sys
				// vars, program and vars.
				int		programLen		=	varsStart - 40 - 16384;
				int		varsLen			=	varsEnd - varsStart;
				int		extra			=	blockData.Length - ( varsLen + programLen + 40 );

				// When the addresses are inconsistent, the whole block is reported as program with
				// no vars. Extra keeps the value computed from the raw addresses.
				if ( programLen < 0 || varsStart >= varsEnd )
				{
					programLen	=	blockData.Length;
					varsLen		=	0;
				}

				Description		= 	"ZX80 program [Sys Vars=40, Program=" + programLen + ", Vars=" + varsLen + 
										( extra != 0 ? ", Extra=" + extra.ToString() : "" ) + "]";
            }
		}

		public override string Description 
		{
			get { return ( description ); }
		}
	}
}
